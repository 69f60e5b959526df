/*
 * Keeps one music player alive across scenes and layers extra tracks over a looping base track,
 * deciding at each bar start of the base track whether to start one. Awake destroys the root
 * objects of other handlers, counts how many tracks belong to each channel, and fetches the base
 * track's soundLoop. FixedUpdate watches the base audio time, and channelPlaying holds the bars
 * left for each channel, lowered by one every bar. A channel near zero rolls its probability and,
 * on success, plays a random track from that channel and sets its bars left to that track's length
 * in bars.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;
using Boo.Lang;
using Array = UnityScript.Lang.Array;

[Serializable]
public class NewMusicHandler : MonoBehaviour {
	public float globalFadeTime;

	public GameObject baseTrack;

	/// <summary>
	/// Indexed by channel, and its length sets the channel count. A value p gives about a 1-in-p
	/// chance per bar, because floor(random * p) is 0 only when random is below 1/p, so values at
	/// or below 1 play nearly every time.
	/// </summary>
	public float[] channelProbability;

	public GameObject[] tracks;

	/// <summary>
	/// Channel index for each entry of tracks, cast to int when read. It must be below
	/// channelProbability's length.
	/// </summary>
	public float[] trackChannel;

	public float barDuration;

	public string musicName;

	private int lastBar;

	private Array channelPlaying;

	private Array channelTrackCount;

	public soundLoop SL;

	public NewMusicHandler[] NMH;

	public NewMusicHandler()
	{
		this.globalFadeTime = 4;
		this.channelProbability = new float[2];
		this.tracks = new GameObject[2];
		this.trackChannel = new float[2];
		this.barDuration = 4;
		this.musicName = String.Empty;
		this.lastBar = -1;
		this.channelPlaying = new Array();
		this.channelTrackCount = new Array();
	}

	public virtual void Awake()
	{
		this.NMH = (NewMusicHandler[])UnityEngine.Object.FindObjectsOfType(typeof(NewMusicHandler));
		// Every handler except the one running this Awake loses its whole root object, so the
		// newest handler to wake removes the earlier ones.
		for (int i = 0; i < this.NMH.Length; i++) if ((this.NMH[i] != this)) UnityEngine.Object.Destroy(this.NMH[i].transform.root.gameObject);
		UnityEngine.Object.DontDestroyOnLoad(this.transform.gameObject);
		this.channelTrackCount.length = this.channelProbability.Length;
		this.channelPlaying.length = this.channelProbability.Length;
		for (int i = 0; i < this.channelProbability.Length; i++)
		{
			this.channelTrackCount[i] = 0;
			this.channelPlaying[i] = 0;
		}
		for (int i = 0; i < this.tracks.Length; i++)
		{
			// Counts the tracks per channel so FixedUpdate can pick a uniform index within one
			// channel.
			int trackCount = RuntimeServices.UnboxInt32(this.channelTrackCount[(int)this.trackChannel[i]]);
			trackCount ++;
			this.channelTrackCount[(int)this.trackChannel[i]] = trackCount;
		}
		this.SL = (soundLoop)this.baseTrack.GetComponent(typeof(soundLoop));
	}

	public virtual void FixedUpdate()
	{
		// A bar start is matched by a window of 0.02 s on either side of it. lastBar stops one bar
		// firing twice when several fixed steps fall in the same window; with barDuration 4, audio
		// time 8.01 matches j = 2.
		for (int j = 0; j < this.SL.soundDuration / this.barDuration; j++)
			if (this.baseTrack.audio.time > j * this.barDuration - 0.02f && this.baseTrack.audio.time < j * this.barDuration + 0.02f)
				if (this.lastBar != j)
				{
					this.lastBar = j;
					for (int k = 0; k < this.channelPlaying.length; k++)
					{
						float barsLeft = RuntimeServices.UnboxSingle(this.channelPlaying[k]);
						barsLeft -= 1;
						this.channelPlaying[k] = barsLeft;
					}
					for (int k = 0; k < this.channelProbability.Length; k++)
					{
						float playTimer = RuntimeServices.UnboxSingle(this.channelPlaying[k]);
						if (playTimer < 0.1f)
						{
							float chanceToPlay = UnityEngine.Random.value * this.channelProbability[k];
							chanceToPlay = Mathf.Floor(chanceToPlay);
							if (chanceToPlay == 0)
							{
								int numElements = RuntimeServices.UnboxInt32(this.channelTrackCount[k]);
								// With 3 tracks on the channel, a random value of 0.7 gives index
								// 2, and the loop below plays the third matching entry in tracks.
								int elementToPlay = (int)(UnityEngine.Random.value * numElements);
								elementToPlay = (int)Mathf.Floor(elementToPlay);
								int numCounted = -1;
								for (int n = 0; n < this.tracks.Length; n++)
									if (this.trackChannel[n] == k)
									{
										numCounted ++;
										if (numCounted == elementToPlay)
										{
											this.tracks[n].audio.Play();
											// Bars left becomes the track's duration divided by
											// the bar length, so an 8 s track with 4 s bars blocks
											// the channel for 2 bars.
											this.channelPlaying[k] = ((soundLoop)this.tracks[n].GetComponent(typeof(soundLoop))).soundDuration / this.barDuration;
										}
									}
							}
						}
					}
				}
	}

	public virtual void Main()
	{
	}
}
