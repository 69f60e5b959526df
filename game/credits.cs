/*
 * Every creditSpawnRate seconds, sends the next role and name pair to GuiController.spawnText,
 * until creditRole runs out.
 */
using UnityEngine;

[System.Serializable]
public class credits : MonoBehaviour {

public float creditSpawnRate = 10;
public int startingY = 700;
public int centerLine = 640;
public int creditGutter = 10;
public int scrollSpeed = -20;
public int creditLife = 8;
public int creditRoleFont = 1;
public int creditNameFont = 0;
private float timeDelay;
public string[] creditRole = new string[2];
public string[] creditName = new string[2];
private int nextCredit;

	public virtual void Awake(){
	}

	public virtual void Update(){
		timeDelay += Time.deltaTime;
		if((timeDelay > creditSpawnRate)){
			if(nextCredit >= creditRole.Length){
			} else {
				// Roles end half a gutter left of centerLine and 8 units higher; names start half
				// a gutter right of it. A centerLine of 640 and a gutter of 10 give 635 and 645.
				// An empty entry skips its side but still uses up the slot.
				if((creditRole[nextCredit] == string.Empty)){
				} else {
					((GuiController)GetComponent(typeof(GuiController))).spawnText(creditRole[nextCredit], creditRoleFont, (centerLine-(creditGutter/2)), (startingY-8), 0, creditLife, false, 0, scrollSpeed, "right");
				}
				if((creditName[nextCredit] == string.Empty)){
				} else {
					((GuiController)GetComponent(typeof(GuiController))).spawnText(creditName[nextCredit], creditNameFont, (centerLine+(creditGutter/2)), startingY, 0.2f, creditLife, false, 0, scrollSpeed, "left");
				}
				timeDelay = 0;
				nextCredit++;
			}
		}
	}

	public virtual void Main(){
	}

}
