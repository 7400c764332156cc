/*
 * Places the object at a local position chosen per screen aspect: Awake buckets the main camera's
 * aspect ratio into an Aspect value and, if the dictionary has an entry for it, assigns that
 * position.
 */
using UnityEngine;
using System.Collections.Generic;
using FullInspector;

public class PositionSetup : BaseBehavior
{
    public enum Aspect
    {
        Aspect5by4 = 0,
        Aspect4by3 = 1,
        Aspect3by2 = 2,
        Aspect16by10 = 3,
        Aspect16by9 = 4,
        AspectOthers = 5
    }

    public Dictionary<Aspect, Vector3> dictionaryPos = new Dictionary<Aspect, Vector3>();

    /// <summary>
    /// Without a camera the ratio is Screen.width / Screen.height. Landscape and portrait use
    /// mirrored thresholds, so 1920x1080 (1.78) and 1080x1920 (0.5625) both give Aspect16by9; a
    /// ratio of exactly 1 gives Aspect5by4, while landscape ratios under 1.2 and portrait ratios
    /// below 0.545 fall through to AspectOthers.
    /// </summary>
    private Aspect GetAspectRatio(Camera camera = null)
    {
        float ratio;
        if (camera == null) ratio = (float)Screen.width / Screen.height;
        else ratio = camera.aspect;

        if (ratio > 1)
        {
            if (ratio >= 1.7f)
            {
                return Aspect.Aspect16by9;
            }
            else if (ratio >= 1.59f)
            {
                return Aspect.Aspect16by10;
            }
            else if (ratio >= 1.49f)
            {
                return Aspect.Aspect3by2;
            }
            else if (ratio >= 1.28f)
            {
                return Aspect.Aspect4by3;
            }
            else if (ratio >= 1.2f)
            {
                return Aspect.Aspect5by4;
            }
        }
        else
        {
            if (ratio >= 0.79f)
            {
                return Aspect.Aspect5by4;
            }
            else if (ratio >= 0.74f)
            {
                return Aspect.Aspect4by3;
            }
            else if (ratio >= 0.65f)
            {
                return Aspect.Aspect3by2;
            }
            else if (ratio >= 0.61f)
            {
                return Aspect.Aspect16by10;
            }
            else if (ratio >= 0.545f)
            {
                return Aspect.Aspect16by9;
            }
        }

        return Aspect.AspectOthers;
    }

    protected override void Awake()
    {
        Aspect aspect = GetAspectRatio(Camera.main);

        // An aspect with no entry, AspectOthers included unless one is added, leaves the position
        // as authored.
        if (!dictionaryPos.ContainsKey(aspect))
            return;

        gameObject.transform.localPosition = dictionaryPos[aspect];
    }

    void Start()
    {
    }

    void Update()
    {
    }
}
