/*
 * Periodically sets this object's AudioSource volume from three things: its starting volume, a
 * master factor from the GuiController, and the PlayerPrefs value for its audioType. Start finds
 * the Controller object and schedules InvokingUpdate every updateFreq seconds, starting after one
 * interval. Each call chooses the master factor and applies the product.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;
 
[Serializable]
public class soundLoop : MonoBehaviour
{
    public float soundDuration = 8f;
    public string audioType = "Music";
    private float OpVolume;
    private GameObject controllerObject;
    private float MasterVolume;
    public object GuiCont;
    public float updateFreq = 0.5f;
    public void Awake()
    {
        // Capturing the scene volume once means later updates scale from this base instead of
        // compounding.
        OpVolume = audio.volume;
    }

    public void Start()
    {
        controllerObject = GameObject.Find("Controller");
        GuiCont = controllerObject.GetComponent("GuiController") as GuiController;
        InvokeRepeating("InvokingUpdate", updateFreq, updateFreq);
    }

    public virtual void InvokingUpdate()
    {
        // This local is null on every call, so the lookup below always runs; the GuiCont field
        // set in Start is not read.
        GuiController gui = null    ;

        if (controllerObject == null)
        {
            controllerObject = GameObject.Find("Controller");
        }

        if (gui == null)
        {
            gui = controllerObject.GetComponent("GuiController") as GuiController;
        }

        // VO sounds take the commentary factor unless CommentVolume is below 0.1, in which case
        // they take 1.
        if ((audioType == "VO"))
        {
            if ((!(PlayerPrefs.GetFloat("CommentVolume") < 0.1f)))
            {
                MasterVolume = gui.musicVolumeCommentary;
            }
            else
            {
                MasterVolume = 1f;
            }
        }
        else
        {
            // Other types take 1 or the commentary factor when VOVolume is above 0.9. Otherwise
            // they take musicVolume, multiplied by the commentary factor when CommentVolume is
            // above 0.1.
            if ((!(PlayerPrefs.GetFloat("VOVolume") <= 0.9f)))
            {
                if ((!(PlayerPrefs.GetFloat("CommentVolume") > 0.1f)))
                {
                    MasterVolume = 1f;
                }
                else
                {
                    MasterVolume = gui.musicVolumeCommentary;
                }
            }
            else
            {
                if ((!(PlayerPrefs.GetFloat("CommentVolume") > 0.1f)))
                {
                    MasterVolume = gui.musicVolume;
                }
                else
                {
                    MasterVolume = (gui.musicVolume * gui.musicVolumeCommentary);
                }
            }
        }

        // The stored value is inverted, so 0 (also returned for a missing key) means full volume
        // and 1 means silence. Example: base 0.8, master 0.5 and MusicVolume 0.25 give
        // 0.8*0.5*0.75 = 0.3.
        audio.volume = OpVolume * MasterVolume * (1 - PlayerPrefs.GetFloat((audioType + "Volume")));
    }
}
