/*
 * Scrolls the material's main texture offset over time, diagonally with x at half speed. On
 * devices flagged by PerformanceLimiter it destroys its own object instead.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;
 
[Serializable]
public class rainScript : MonoBehaviour
{
    public float scrollSpeed = 1f;
    public void Awake()
    {
        if ((PerformanceLimiter.CrapDevice))
        {
            Destroy(this.gameObject);
        }
    }

    public virtual void Update()
    {
        // Example: scrollSpeed 1 at 4 seconds gives an offset of (2, 4).
        float scrollOffset = (Time.time * scrollSpeed);
        renderer.material.SetTextureOffset("_MainTex", new Vector2((scrollOffset / 2), scrollOffset));
    }
}
