using UnityEngine;

[System.Serializable]
public class genericController : MonoBehaviour
{

	private bool DEBUG_NO_SOUND;

	public GameObject DesiredMusic;

	private GameObject music;
	private GameObject lastTrack;

	// Use this for initialization
	public virtual void  Awake (){


		// The music object is found by name, so the name assigned below is what lets it be reused
		// in the next scene.
		lastTrack = GameObject.Find ("audioHandler");//find any existing music handlers

		if(lastTrack == null){//if there's no music then start the track
			music = Instantiate (DesiredMusic, new Vector3(0,0,0), Quaternion.identity) as GameObject;
			music.name = "audioHandler";
		} else {//if there IS already music

			// Same track already playing: keep it so music runs without a restart.
			if((lastTrack.GetComponent ("NewMusicHandler") as NewMusicHandler).musicName == DesiredMusic.name){
				return;
			}else{
				Destroy (lastTrack);
				music = Instantiate (DesiredMusic, new Vector3(0,0,0), Quaternion.identity) as GameObject;
				music.name = "audioHandler";
			}
		}

	}


	public virtual void  Main (){
		Screen.showCursor = false;
	}

}
