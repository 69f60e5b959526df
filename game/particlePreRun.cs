/*
 * On Start, advances the legacy particle emitter by one second per step, then disables it if
 * pauseOnDone is set.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;
 
[Serializable]
public class particlePreRun : MonoBehaviour
{
    public float warmupTime = 100000;
    public bool pauseOnDone;
    public void Start()
    {
        // With the default warmupTime this makes 100000 Simulate calls within a single frame.
        for (int i = 0; (i < warmupTime); i++)
        {
            particleEmitter.Simulate(1f);
        }

        if ((!(pauseOnDone)))
        {
            return;
        }

        particleEmitter.enabled = false;
    }
}
