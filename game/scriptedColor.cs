/*
 * Tints this object's material with the inspector-set color once, in Awake.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;
 
[Serializable]
public class scriptedColor : MonoBehaviour
{
    public Color colorSelection;
    public void Awake()
    {
        renderer.material.color = this.colorSelection;
    }
}
