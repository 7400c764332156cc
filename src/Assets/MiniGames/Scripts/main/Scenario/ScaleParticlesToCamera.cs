/*
 * Scales the start size of every particle system under this object by the ratio of a camera's
 * orthographic size to a reference size. It falls back to the main camera and does nothing without
 * one. Start runs the scaling at once or after the set frame delay.
 */
using UnityEngine;

public class ScaleParticlesToCamera : MonoBehaviour
{
    public Camera baseCamComp;
    public float baseOrthoSize = 768f;
    public int delayInFrames;

    private void ScaleIfNeeded()
    {
        if (baseCamComp == null)
        {
            baseCamComp = Camera.main;
        }

        if (baseCamComp == null)
        {
            return;
        }

        ParticleSystem[] psArr = GetComponentsInChildren<ParticleSystem>();

        if (psArr == null || psArr.Length == 0)
        {
            return;
        }

        // Example: an orthographic size of 384 against the default 768 gives 0.5, so every start
        // size is halved.
        float scale = baseCamComp.orthographicSize / baseOrthoSize;

        foreach (ParticleSystem ps in psArr)
        {
            ps.startSize *= scale;
        }
    }

    private void Start()
    {
        if (this.delayInFrames > 0)
        {
            this.StartCoroutine(CoroutineHandler.WaitForANumberOfFrames(this.delayInFrames, ScaleIfNeeded));
        }
        else
        {
            ScaleIfNeeded();
        }
    }
}
