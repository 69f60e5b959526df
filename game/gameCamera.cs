/*
 * Drives an orthographic 2D camera through states held in the string camState. "Start" clamps the
 * target into the lock rectangle and launches a delayed LeanTween move. "Starting" waits out
 * delay, duration and wait. "Game" eases zoom toward targetCamSize and closes a fixed fraction of
 * the remaining distance to currentTarget on each fixed step. "Dead" only eases zoom. Awake can
 * also tile two randomly chosen parallax background layers across the lock area.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;
 
[Serializable]
public class gameCamera : MonoBehaviour
{
    public int updatesToTarget = 70;
    public float distanceStop = 2f;
    public float topLock;
    public float rightLock;
    public float bottomLock;
    public float leftLock;
    public float vertPanSpeedRelative = 0.5f;
    public float openingCamDelay = 1f;
    public float openingCamDuration = 3f;
    public float openingCamWait = 1f;
    public float camVertOffset;
    public float zoomAdjustSpeed = 0.2f;
    public bool usesBackground;
    public GameObject[] particleEffects = new GameObject[1];
    public float[] particleParallaxDistance = new float[1];
    public bool usesGeneric = true;
    public GameObject[] genericParticleEffects = new GameObject[1];
    /// <summary>
    /// Recognised values are "Start", "Starting", "Game" and "Dead"; any other string leaves
    /// FixedUpdate doing nothing.
    /// </summary>
    public string camState = "Start";
    public Vector2 currentTarget = new Vector2(0, 0);
    public GameObject currentTargetObject;
    private Vector2 distanceToTarget = new Vector2(0, 0);
    /// <summary>
    /// Accumulates only while in "Starting" and is not reset by this class.
    /// </summary>
    public float openingCounter;
    public float defaultCamSize;
    public float targetCamSize;
    /// <summary>
    /// Kept so StopTween can cancel exactly the opening tween.
    /// </summary>
    public int camTweenId;
    public void Awake()
    {
        // These assignments replace whatever the inspector set for these fields, and bottomLock is
        // moved 2 units lower before the background tiling and clamping use it.
        zoomAdjustSpeed = 0.3f;
        bottomLock -= 2f;
        updatesToTarget = 50;
        // Default and target both start at the scene's size. With equal values the Game zoom step
        // subtracts and then adds back, so the size holds steady.
        defaultCamSize = camera.orthographicSize;
        targetCamSize = camera.orthographicSize;
        if ((!(usesBackground)))
        {
            return;
        }

        // Two layers are built, each with its own random prefab and its own parallax factor.
        for (int i = 0; (i < 2); i++)
        {
            // Random.Range with ints excludes the upper bound, so every generic effect can be picked.
            GameObject effectPrefab = genericParticleEffects[UnityEngine.Random.Range(0, genericParticleEffects.Length)];
            float relativeMove = UnityEngine.Random.Range(0.2f, 0.8f);
            // Column count example: a lock span of 40, tile width 5 and relativeMove 0.5 give
            // 40/10*0.5+1 = 3, so j runs 0 to 2. Rows follow the same rule with the vertical span
            // and tile height.
            for (int j = 0; (j < (((((rightLock - leftLock) / (effectPrefab.transform.localScale.x * 2f)) * (1 - relativeMove)) + 1))); j++)
            {
                for (int k = 0; (k < (((((topLock - bottomLock) / (effectPrefab.transform.localScale.y * 2f)) * (1 - relativeMove)) + 1))); k++)
                {
                    // Each layer starts at the lock corner plus relativeMove times the camera's
                    // offset from that corner, then steps one prefab scale per column and row; z
                    // is 0.
                    GameObject tile = Instantiate(effectPrefab, new Vector3(leftLock + (((transform.position[0] - leftLock) * relativeMove)) + (j * effectPrefab.transform.localScale[0]), bottomLock + (((transform.position[1] - bottomLock) * relativeMove)) + (k * effectPrefab.transform.localScale[1]), 0), Quaternion.identity) as GameObject;
                    parallaxObject tileParallax = tile.GetComponent("parallaxObject") as parallaxObject;
                    // The same factor that sized and placed the layer is handed to every tile's
                    // parallaxObject.
                    tileParallax.relativeMove = relativeMove;
                }
            }
        }
    }

    public virtual void FixedUpdate()
    {
        if ((camState == "Game"))
        {
            // Steps toward the target and undoes a step that overshoots, so the size stops within
            // one step of the target. Example: size 5, target 5.2, speed 0.3 gives 5.3, which is
            // reverted to 5 on every step.
            if ((targetCamSize > camera.orthographicSize))
            {
                camera.orthographicSize = (camera.orthographicSize + zoomAdjustSpeed);
                if ((targetCamSize < camera.orthographicSize))
                {
                    camera.orthographicSize = (camera.orthographicSize - zoomAdjustSpeed);
                }
            }
            else
            {
                camera.orthographicSize = (camera.orthographicSize - zoomAdjustSpeed);
                if ((targetCamSize > camera.orthographicSize))
                {
                    camera.orthographicSize = (camera.orthographicSize + zoomAdjustSpeed);
                }
            }

            // The negated comparisons also replace a NaN coordinate with the lock value.
            if ((!(currentTarget[0] >= leftLock)))
            {
                currentTarget[0] = leftLock;
            }

            if ((!(currentTarget[0] <= rightLock)))
            {
                currentTarget[0] = rightLock;
            }

            if ((!(currentTarget[1] >= bottomLock)))
            {
                currentTarget[1] = bottomLock;
            }

            if ((!(currentTarget[1] <= topLock)))
            {
                currentTarget[1] = topLock;
            }

            distanceToTarget = new Vector2((currentTarget[0] - transform.position[0]), (currentTarget[1] - transform.position[1]));
            // On each axis, a gap smaller than distanceStop is treated as zero. Example: with
            // distanceStop 2, a gap of 1.5 stops motion on that axis.
            if ((!(distanceToTarget[0] >= distanceStop)))
            {
                if ((!(distanceToTarget[0] <= -distanceStop)))
                {
                    distanceToTarget[0] = 0;
                }
            }

            if ((!(distanceToTarget[1] >= distanceStop)))
            {
                if ((!(distanceToTarget[1] <= -distanceStop)))
                {
                    distanceToTarget[1] = 0;
                }
            }

            // Moves 1/updatesToTarget of the remaining gap per fixed step, so motion slows as it
            // nears the target. Example: a gap of 10 with 50 updates moves 0.2 this step.
            transform.position = new Vector3((transform.position[0] + (distanceToTarget[0] / updatesToTarget)), (transform.position[1] + (distanceToTarget[1] / updatesToTarget)), transform.position[2]);
        }
        else
        {
            if ((camState == "Start"))
            {
                if ((!(currentTarget[0] >= leftLock)))
                {
                    currentTarget[0] = leftLock;
                }

                if ((!(currentTarget[0] <= rightLock)))
                {
                    currentTarget[0] = rightLock;
                }

                if ((!(currentTarget[1] >= bottomLock)))
                {
                    currentTarget[1] = bottomLock;
                }

                if ((!(currentTarget[1] <= topLock)))
                {
                    currentTarget[1] = topLock;
                }

                // Moves to the clamped target and keeps the current z, after openingCamDelay
                // seconds.
                camTweenId = LeanTween.move(this.gameObject, new Vector3(currentTarget[0], currentTarget[1], transform.position.z), openingCamDuration).setEase(LeanTweenType.easeInOutQuad).setDelay(openingCamDelay).id;
                // Switching state right away means the tween is launched only once.
                camState = "Starting";
            }
            else
            {
                if ((camState == "Starting"))
                {
                    // In FixedUpdate, Time.deltaTime returns the fixed step. With the defaults,
                    // control passes to "Game" after 1 + 3 + 1 = 5 seconds, one second after the
                    // tween ends.
                    openingCounter += Time.deltaTime;
                    if ((!(openingCounter <= (openingCamDuration + openingCamDelay + openingCamWait))))
                    {
                        camState = "Game";
                    }
                }
                else
                {
                    // Only zoom changes here; the position is left where it is.
                    if ((camState == "Dead"))
                    {
                        if ((targetCamSize > camera.orthographicSize))
                        {
                            camera.orthographicSize = (camera.orthographicSize + zoomAdjustSpeed);
                            if ((targetCamSize < camera.orthographicSize))
                            {
                                camera.orthographicSize = (camera.orthographicSize - zoomAdjustSpeed);
                            }
                        }
                        else
                        {
                            camera.orthographicSize = (camera.orthographicSize - zoomAdjustSpeed);
                            if ((targetCamSize > camera.orthographicSize))
                            {
                                camera.orthographicSize = (camera.orthographicSize + zoomAdjustSpeed);
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Cancels only the tween stored in camTweenId; camState is left unchanged.
    /// </summary>
    public virtual void StopTween()
    {
        LeanTween.cancel(this.gameObject, camTweenId);
    }
}
