/*
 * Asks for the remote rate-window data from a fixed address when this object awakes.
 */
using UnityEngine;

public class RZ_RateWindowRemoteController : MonoBehaviour
{
    private void Awake()
    {
        RZ_RateLoader.Run("http://content.example/app/android/kids/new/DynamicContentData.json");
    }
}
