/*
 * One-shot trigger. On the first physics step a Player-tagged collider is inside, it sends each
 * subtitle, paired with the VO object at the same index, to the Controller's GuiController, then
 * sets used so it never fires again.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;
 
[Serializable]
public class subtitleTrigger : MonoBehaviour
{
    public string[] subtitlesToSpawn = new string[1];
    public GameObject[] VOToSpawn = new GameObject[1];
    private bool used;
    public GuiController gui;
    public void Awake()
    {
        gui = GameObject.Find("Controller").GetComponent(typeof(GuiController)) as GuiController;
    }

    public virtual void OnTriggerStay(Collider other)
    {
        if ((!(other.CompareTag("Player"))))
        {
            return;
        }

        if ((!(used)))
        {
            // The loop runs by subtitle count, so VOToSpawn needs at least as many entries.
            for (int i = 0; (i < subtitlesToSpawn.Length); i++)
            {
                gui.addSubtitle(subtitlesToSpawn[i], VOToSpawn[i]);
            }

            used = true;
        }
    }
}
