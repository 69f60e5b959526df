/*
 * Sends the object along a named iTweenPath once, through iTween.MoveTo with the set duration and
 * start delay. Update starts the move on the first frame awake is true, and dead then blocks any
 * repeat.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;
 
[Serializable]
public class patroller : MonoBehaviour
{
    public float delayTime;
    public float pathFollowTime = 10f;
    public bool awake = true;
    private bool dead;
    public string pathName = "patrol";
    public virtual void Update()
    {
        if (((awake) && (!(dead))))
        {
            iTween.MoveTo(this.gameObject, iTween.Hash("path", iTweenPath.GetPath(pathName), "time", pathFollowTime, "delay", delayTime));
            dead = true;
        }
    }

    public virtual void WakeMeUp()
    {
        // Update starts the move on the next frame unless it has already run.
        awake = true;
    }

    /// <summary>
    /// Starts the same move when awake, and sets dead so Update will not start it a second time.
    /// </summary>
    public virtual void Main()
    {
        if ((awake))
        {
            iTween.MoveTo(this.gameObject, iTween.Hash("path", iTweenPath.GetPath(pathName), "time", pathFollowTime, "delay", delayTime));
            dead = true;
        }
    }
}
