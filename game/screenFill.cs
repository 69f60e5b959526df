/*
 * Plays a sprite sheet on the renderer's main texture. The offset stays at zero until delay, then
 * steps through frames at framesPerSecond for one second, then stays fixed.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;
using Boo.Lang;

[Serializable]
public class screenFill : MonoBehaviour {
	public int uvAnimationTileX;

	public int uvAnimationTileY;

	public float framesPerSecond;

	public float delay;

	private float timeSinceStart;

	public screenFill()
	{
		this.uvAnimationTileX = 24;
		this.uvAnimationTileY = 1;
		this.framesPerSecond = 10;
		this.delay = 5;
	}

	public virtual void Awake()
	{
		if (PerformanceLimiter.CrapDevice) this.uvAnimationTileX = 12;
	}

	public virtual void Update()
	{
		this.timeSinceStart += Time.deltaTime;
		// Each tile is 1/uvAnimationTileX wide: about 0.042 of the texture with 24 columns, or
		// twice that when CrapDevice sets 12.
		Vector2 size = new Vector2(1f / this.uvAnimationTileX, 1f / this.uvAnimationTileY);
		Vector2 offset = new Vector2();
		;
		if ((!(this.timeSinceStart <= this.delay)))
			if ((!(this.timeSinceStart <= (this.delay + 1)))) offset = new Vector2(0.833333f, 0);
			else
			{
				// At 10 frames per second, 0.55 s after delay gives index 5, so x is 5/24. Rows
				// are counted down from the top, which is why y is 1 minus the tile size and the
				// row offset.
				int index = (int)((this.timeSinceStart - this.delay) * this.framesPerSecond);
				index %= this.uvAnimationTileX * this.uvAnimationTileY;
				int uIndex = index % this.uvAnimationTileX;
				int vIndex = index / this.uvAnimationTileX;
				offset = new Vector2(uIndex * size[0], 1f - size.y - vIndex * size.y);
			}
		else offset = new Vector2(0, 0);
		this.renderer.material.SetTextureOffset("_MainTex", offset);
		this.renderer.material.SetTextureScale("_MainTex", size);
	}

	public virtual void Main()
	{
	}
}
