/*
 * Quits the application when this button widget is touched.
 */
using RENNOVIA.Services.CrossPromotion;
using UnityEngine;

[DisallowMultipleComponent]
public class QuitAppBtn : ButtonWidget
{
    protected override void DoTouch()
    {
        Application.Quit();
    }
}
