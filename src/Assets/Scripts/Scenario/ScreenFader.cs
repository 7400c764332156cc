/*
 * Fades the screen by drawing a full-screen tinted quad with immediate-mode GL, its alpha ramping
 * over flash_duration. When direction is 0 at Start, a fade-out runs at once, with alpha going
 * from 1 to 0. Other code starts a fade by setting the static dir, which Update moves into
 * direction before restarting the timer and the coroutine. A positive direction ramps alpha up,
 * and values above 1 repeat the ramp that many times. FD exposes the duration of the most recently
 * started fader.
 */
using Beldero.Utils;
using System;
using System.Collections;
using UnityEngine;

public class ScreenFader : MonoBehaviour
{
    public AudioClip flash_sound;
    public float flash_duration = 0.5f;
    public Color flash_color = Color.white;
    public Shader flash_shader;
    public int direction;
    public static int dir;
    public bool fade_sounds;
    private float flash_time_start = -1f;
    private Material flash_material;
    public static float FD = 0;

    /// <summary>
    /// Start also forces garbage collection and unloads unused assets before creating the material.
    /// </summary>
    void Start()
    {
        FD = flash_duration;        
        GC.Collect();
        Resources.UnloadUnusedAssets();
        if (this.flash_material == null)
        {
            if (this.flash_shader == null)
            {
                // Without an assigned shader, one is looked up by name.
                this.flash_shader = Shader.Find("Unlit/TintedTextureShader");
            }
            this.flash_material = new Material(this.flash_shader).MarkGC(true);
        }
        if (this.direction == 0)
        {
            this.direction = -1;
            this.flash_time_start = Time.time;
            base.StartCoroutine(this.FadeUpdate());
        }
    }

    private IEnumerator FadeUpdate()
    {
        while (this.direction != 0)
        {
            // Waiting for end of frame draws the quad over the rendered frame.
            yield return new WaitForEndOfFrame();
            float flash_time = Time.time - this.flash_time_start;
            // Example: with flash_duration 0.5 and 0.2 seconds elapsed, alpha is 0.4, or 0.6 when
            // fading out.
            float alpha = Mathf.Clamp01(flash_time / this.flash_duration);
            if (this.direction < 0)
            {
                alpha = 1f - alpha;
            }
            if (flash_time < this.flash_duration && alpha > 0f)
            {
                // The material is rebuilt if it has been destroyed since Start.
                if (this.flash_material == null)
                {
                    if (this.flash_shader == null)
                    {
                        this.flash_shader = Shader.Find("Unlit/TintedTextureShader");
                    }
                    this.flash_material = new Material(this.flash_shader).MarkGC(true);
                }
                this.flash_material.color = this.flash_color.SetA(this.flash_color.a * alpha);
                this.flash_material.SetPass(0);
                GL.PushMatrix();
                GL.LoadOrtho();
                GL.Begin(GL.QUADS);
                GL.TexCoord2(0f, 0f);
                GL.Vertex3(0f, 0f, 0f);
                GL.TexCoord2(0f, 1f);
                GL.Vertex3(0f, 1f, 0f);
                GL.TexCoord2(1f, 1f);
                GL.Vertex3(1f, 1f, 0f);
                GL.TexCoord2(1f, 0f);
                GL.Vertex3(1f, 0f, 0f);
                GL.End();
                GL.PopMatrix();
            }
            // Example: direction 3 runs three ramps, dropping to 2, then 1, then 0; a negative
            // direction ends after one ramp.
            if (flash_time > this.flash_duration)
            {
                if (this.direction > 1)
                {
                    this.direction--;                    
                    this.flash_time_start = Time.time;
                }
                else
                {                    
                    this.direction = 0;
                }
            }            
        }
    }

    private void Update()
    {
        // dir is static and shared, so the first fader whose Update sees it consumes it and resets
        // it to 0.
        if (dir != 0)
        {
            this.direction = ScreenFader.dir;
            ScreenFader.dir = 0;
            this.flash_time_start = Time.time;
            // Stopping the running coroutine first keeps only one FadeUpdate drawing per fader.
            this.StopAllCoroutines();
            this.StartCoroutine(this.FadeUpdate());
        }
    }
}
