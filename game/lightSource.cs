/*
 * Holds a flag that shadowGenerator reads to keep recomputing shadows every frame.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;
 
[Serializable]
public class lightSource : MonoBehaviour
{
    public bool isDynamic;
}
