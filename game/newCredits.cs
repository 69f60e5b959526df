using UnityEngine;
using System.IO;

[System.Serializable]
public class newCredits : MonoBehaviour {

public float creditSpacing = 10;
/// <summary>
/// The scaler is applied at field initialisation, and OnGUI's matrix scales again on top of that.
/// </summary>
public float startingY = 700 * Globals.ScalerY;
public float centerLine = 640 * Globals.ScalerX;
public int creditGutter = 10;
public int scrollSpeed = -20;
public int creditLife = 8;
public int creditRoleFont = 1;
public int creditNameFont = 0;
public GameObject cameraObject;
public GUIStyle[] fonts = new GUIStyle[2];
public string[] creditRole = new string[2];
public string[] creditName = new string[2];
private float timeDelay;
private int nextCredit;

	public virtual void Awake(){
		// setup fonts
		int k_iter = 0;
		while((k_iter < fonts.Length)){
			// A fontSize of 0 makes the style use the font's own size.
			fonts[k_iter].fontSize = 0;
			fonts[k_iter].richText = false;
			fonts[k_iter].fontStyle = FontStyle.Normal;
			k_iter++;
		}
	}
	
	public virtual void WriteCreditsArrays(string filepath){
		// filepath is joined to the file name directly, so it must end with a separator.
		StreamWriter stringWriter = new StreamWriter((filepath+"Credits.txt"));
		int k_iter_0 = 0;
		while((k_iter_0 < creditRole.Length)){
			// Writes each entry as a quoted literal with its index as a trailing comment, and a
			// dashed line separates roles from names.
			stringWriter.WriteLine(("'" + (creditRole[k_iter_0] + ("', //" + k_iter_0))));
			k_iter_0++;
		}
		stringWriter.WriteLine("------------------");
		int k_iter_1 = 0;
		while((k_iter_1 < creditName.Length)){
			stringWriter.WriteLine(("'" + (creditName[k_iter_1] + ("', //" + k_iter_1))));
			k_iter_1++;
		}
		stringWriter.WriteLine("---------------------");
		stringWriter.Flush();
		stringWriter.Close();
	}

	public virtual void OnGUI(){
		// OnGUI runs once per GUI event; the scroll time advances on the Repaint event only.
		if(Event.current.type == EventType.Repaint) timeDelay += Time.deltaTime;
		GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(Globals.ScalerX, Globals.ScalerY, 1));
		int k_iter = 0;
		while((k_iter < creditRole.Length)){
			// Row y starts at the screen bottom and moves by scrollSpeed per second; rows are
			// drawn only while y lies between -100 and the screen height.
			if((((Screen.height + (k_iter * creditSpacing) + (timeDelay * scrollSpeed)) > -100)) && (((Screen.height + (k_iter * creditSpacing) + (timeDelay * scrollSpeed)) < Screen.height))){
				// creditName is read with the roles' index, so it must be at least as long as
				// creditRole.
				GUI.Label(new Rect(0, (((Screen.height + (k_iter * creditSpacing) + (timeDelay * scrollSpeed)))), (centerLine-(creditGutter/2)), 200), (((string)creditRole[k_iter])), fonts[0]);
				GUI.Label(new Rect((centerLine+(creditGutter/2)), (((Screen.height + (k_iter * creditSpacing) + (timeDelay * scrollSpeed)))), (Screen.width-centerLine-(creditGutter/2)), 200), (((string)creditName[k_iter])), fonts[1]);
			}
			k_iter++;
		}
	}
	
	public virtual void Main(){
	}

}
