/*
 * Lists the actions None, create or close a UI view, and open app.
 */
using System;
using UnityEngine;

[Serializable]
public enum RALVALIOAction
{
    None,
    CreateUIView,
    CloseUIView,
    OpenApp
}
