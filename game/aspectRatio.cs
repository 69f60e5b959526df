/*
 * Computes, once at construction, how the window's width-to-height ratio compares with a fixed 4:3
 * target.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;
 
[Serializable]
public class aspectRatio : MonoBehaviour
{
    private Vector2 aspectRatioVar;
    private float targetAspect;
    private float windowAspect;
    private float scaleheight;
    private Rect screenBox;
    private float scalewidth;
    public float Aspect;
    public aspectRatio()
    {
        aspectRatioVar = new Vector2(4f, 3f);
        targetAspect = (aspectRatioVar[0] / aspectRatioVar[1]);
        windowAspect = ((float)Screen.width / Screen.height);
        // Example: a 1920x1080 window gives 1.778 / 1.333 ≈ 1.33, so a value above 1 means the
        // window is wider than 4:3.
        scaleheight = (windowAspect / targetAspect);
    }
}
