/*
 * Trigger volume that sets the player's zoomSize to this zone's value while the player is inside.
 * On exit it restores the default camera size, which it reads from the gameCamera component found
 * by name in Awake.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;
 
[Serializable]
public class cameraZone : MonoBehaviour
{
    public int zoomSize = 4;
    private GameObject cam;
    public gameCamera gc;
    public void Awake()
    {
        // The exit handler reads gc, so a scene without an object of this name leaves nothing to
        // restore from.
        cam = GameObject.Find("standardGameCamera");
        gc = cam.GetComponent(typeof(gameCamera)) as gameCamera;
    }

    public virtual void OnTriggerEnter(Collider other)
    {
        if ((!other.CompareTag("Player")))
        {
            return;
        }

        (other.GetComponent(typeof(playerScript)) as playerScript).zoomSize = zoomSize;
    }

    public virtual void OnTriggerExit(Collider other)
    {
        if ((!other.CompareTag("Player")))
        {
            return;
        }

        (other.GetComponent(typeof(playerScript)) as playerScript).zoomSize = gc.defaultCamSize;
    }
}
