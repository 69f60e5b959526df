/*
 * Draws rising credit rows directly in OnGUI, under a GUI matrix scaled by Globals.ScalerX and
 * ScalerY; WriteCreditsArrays dumps both arrays to a text file.
 */
using UnityEngine;
using System.IO;

[System.Serializable]
public class newCredits : MonoBehaviour {

public float creditSpacing = 10;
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
		int i = 0;
		while((i < fonts.Length)){
			// A fontSize of 0 makes the style use its font's default size.
			fonts[i].fontSize = 0;
			fonts[i].richText = false;
			fonts[i].fontStyle = FontStyle.Normal;
			i++;
		}
	}
	
	public virtual void WriteCreditsArrays(string filepath){
		// filepath is joined straight to the file name, so it must end with its own separator.
		StreamWriter stringWriter = new StreamWriter((filepath+"Credits.txt"));
		int roleIndex = 0;
		while((roleIndex < creditRole.Length)){
			// Each entry becomes a line such as 'Art', //3 for index 3.
			stringWriter.WriteLine(("'" + (creditRole[roleIndex] + ("', //" + roleIndex))));
			roleIndex++;
		}
		stringWriter.WriteLine("------------------");
		int nameIndex = 0;
		while((nameIndex < creditName.Length)){
			stringWriter.WriteLine(("'" + (creditName[nameIndex] + ("', //" + nameIndex))));
			nameIndex++;
		}
		stringWriter.WriteLine("---------------------");
		stringWriter.Flush();
		stringWriter.Close();
	}

	public virtual void OnGUI(){
		// OnGUI runs once per GUI event; the scroll time advances on the Repaint event only.
		if(Event.current.type == EventType.Repaint) timeDelay += Time.deltaTime;
		GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(Globals.ScalerX, Globals.ScalerY, 1));
		int i = 0;
		while((i < creditRole.Length)){
			// Row y = Screen.height + i x creditSpacing + timeDelay x scrollSpeed. With a height
			// of 800, spacing of 10 and speed of -20, row 5 sits at 650 after 10 seconds. A row is
			// drawn only while its y is between -100 and Screen.height.
			if((((Screen.height + (i * creditSpacing) + (timeDelay * scrollSpeed)) > -100)) && (((Screen.height + (i * creditSpacing) + (timeDelay * scrollSpeed)) < Screen.height))){
				GUI.Label(new Rect(0, (((Screen.height + (i * creditSpacing) + (timeDelay * scrollSpeed)))), (centerLine-(creditGutter/2)), 200), (creditRole[i]), fonts[0]);
				// gutter/2 uses integer division, and creditName is read at the same index as the
				// role.
				GUI.Label(new Rect((centerLine+(creditGutter/2)), (((Screen.height + (i * creditSpacing) + (timeDelay * scrollSpeed)))), (Screen.width-centerLine-(creditGutter/2)), 200), (creditName[i]), fonts[1]);
			}
			i++;
		}
	}
	
	public virtual void Main(){
	}

}
