/*
 * Casts a 2D shadow for this object from the object named lightSource. Awake spawns a shadow plane
 * at depth shadowDepth under the Controller object, tints the shared ShadowMat from the camera's
 * background color, and caches components. Update picks two corners of the object's box as
 * silhouette edges seen from the light. It projects each corner 150 units away from the light and
 * warps the plane into the quad between the corners and their projections. When neither this
 * object nor the light is dynamic, Update stops after its first pass.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;
 
[Serializable]
public class shadowGenerator : MonoBehaviour
{
    public bool shadowOn = true;
    public GameObject shadowPlane;
    public bool isPlayer;
    public bool isDynamic;
    public int shadowDepth = 100;
    private GameObject shadowMesh;
    private Vector3 cornerLeft = new Vector3(0, 0);
    private Vector3 cornerRight = new Vector3(0, 0);
    private Vector3 cornerLeftProject = new Vector3(0, 0);
    private Vector3 cornerRightProject = new Vector3(0, 0);
    /// <summary>
    /// Gates Update; set in Awake and cleared after one pass for static pairs.
    /// </summary>
    private bool awake;
    private object shadowcaster;
    /// <summary>
    /// Set when the light is inside the box, and cleared in the same frame it is used.
    /// </summary>
    private bool fullShadow;
    private float scaleX;
    private float scaleY;
    public GameObject lightSourceObject;
    public shadow shadowComp;
    public lightSource lightSourceComp;
    public void Awake()
    {
        GameObject cam = GameObject.Find("standardGameCamera");
        GameObject controller = GameObject.Find("Controller");
        shadowMesh = Instantiate(shadowPlane, new Vector3(0, 0, shadowDepth), Quaternion.identity) as GameObject;
        shadowMesh.transform.parent = controller.transform;
        Color shadowColor = cam.camera.backgroundColor;
        // Darkens the background color, with blue darkened a little less: white becomes (0.72,
        // 0.72, 0.78).
        shadowColor.r = (shadowColor.r * 0.72f);
        shadowColor.g = (shadowColor.g * 0.72f);
        shadowColor.b = (shadowColor.b * 0.78f);
        shadowColor.a = 255;
        // The material is loaded once into a static field. Every generator's Awake writes its
        // color, and all shadow planes render with that one material.
        if ((gameController.ShadowMat == null))
        {
            gameController.ShadowMat = Resources.Load("ShadowMat") as Material;
        }

        gameController.ShadowMat.color = shadowColor;
        shadowMesh.renderer.sharedMaterial = gameController.ShadowMat;
        shadowComp = shadowMesh.GetComponent(typeof(shadow)) as shadow;
        lightSourceObject = GameObject.Find("lightSource");
        lightSourceComp = lightSourceObject.GetComponent(typeof(lightSource)) as lightSource;
        awake = true;
    }

    public virtual void Update()
    {
        if ((awake))
        {
            Transform localTransform = this.gameObject.transform;
            if ((isPlayer))
            {
                // The player's scale is local times the parent's local scale; other objects use
                // lossyScale.
                scaleX = (localTransform.localScale[0] * transform.parent.localScale[0]);
                scaleY = (localTransform.localScale[1] * transform.parent.localScale[1]);
            }
            else
            {
                scaleX = localTransform.lossyScale[0];
                scaleY = localTransform.lossyScale[1];
            }

            if ((lightSourceObject == null))
            {
                lightSourceObject = GameObject.Find("lightSource");
            }

            // Light left of the box: the corners come from the left edge and shift toward opposite
            // corners when the light is above or below the box. Example: light above and to the
            // left gives top-right and bottom-left.
            if ((!(lightSourceObject.transform.position[0] >= (localTransform.position[0] - (scaleX / 2)))))
            {
                if ((!(lightSourceObject.transform.position[1] <= (localTransform.position[1] + (scaleY / 2)))))
                {
                    cornerLeft = new Vector3((localTransform.position[0] + (scaleX / 2)), (localTransform.position[1] + (scaleY / 2)), 0);
                }
                else
                {
                    cornerLeft = new Vector3((localTransform.position[0] - (scaleX / 2)), (localTransform.position[1] + (scaleY / 2)), 0);
                }

                if ((!(lightSourceObject.transform.position[1] <= (localTransform.position[1] - (scaleY / 2)))))
                {
                    cornerRight = new Vector3((localTransform.position[0] - (scaleX / 2)), (localTransform.position[1] - (scaleY / 2)), 0);
                }
                else
                {
                    cornerRight = new Vector3((localTransform.position[0] + (scaleX / 2)), (localTransform.position[1] - (scaleY / 2)), 0);
                }
            }
            else
            {
                // Light right of the box mirrors the left case, using the right edge.
                if ((!(lightSourceObject.transform.position[0] <= (localTransform.position[0] + (scaleX / 2)))))
                {
                    if ((!(lightSourceObject.transform.position[1] <= (localTransform.position[1] + (scaleY / 2)))))
                    {
                        cornerRight = new Vector3((localTransform.position[0] - (scaleX / 2)), (localTransform.position[1] + (scaleY / 2)), 0);
                    }
                    else
                    {
                        cornerRight = new Vector3((localTransform.position[0] + (scaleX / 2)), (localTransform.position[1] + (scaleY / 2)), 0);
                    }

                    if ((!(lightSourceObject.transform.position[1] <= (localTransform.position[1] - (scaleY / 2)))))
                    {
                        cornerLeft = new Vector3((localTransform.position[0] + (scaleX / 2)), (localTransform.position[1] - (scaleY / 2)), 0);
                    }
                    else
                    {
                        cornerLeft = new Vector3((localTransform.position[0] - (scaleX / 2)), (localTransform.position[1] - (scaleY / 2)), 0);
                    }
                }
                else
                {
                    // Light within the box's horizontal span: above uses the top edge, below uses
                    // the bottom edge, and inside the box takes the full-shadow path.
                    if ((!(lightSourceObject.transform.position[1] <= (localTransform.position[1] + (scaleY / 2)))))
                    {
                        cornerRight = new Vector3((localTransform.position[0] - (scaleX / 2)), (localTransform.position[1] + (scaleY / 2)), 0);
                        cornerLeft = new Vector3((localTransform.position[0] + (scaleX / 2)), (localTransform.position[1] + (scaleY / 2)), 0);
                    }
                    else
                    {
                        if ((!(lightSourceObject.transform.position[1] >= (localTransform.position[1] - (scaleY / 2)))))
                        {
                            cornerRight = new Vector3((localTransform.position[0] + (scaleX / 2)), (localTransform.position[1] - (scaleY / 2)), 0);
                            cornerLeft = new Vector3((localTransform.position[0] - (scaleX / 2)), (localTransform.position[1] - (scaleY / 2)), 0);
                        }
                        else
                        {
                            fullShadow = true;
                        }
                    }
                }
            }

            float projectionLength = 150f;
            // Each corner is pushed 150 units along the ray from the light through it. If the
            // light sits exactly on a corner, the zero vector normalizes to zero and that
            // projection stays on the corner.
            cornerLeftProject = ((Vector3.Normalize((cornerLeft - lightSourceObject.transform.position)) * projectionLength)) + cornerLeft;
            cornerRightProject = ((Vector3.Normalize((cornerRight - lightSourceObject.transform.position)) * projectionLength)) + cornerRight;
            // A light inside the box replaces the quad with a fixed square from (-100,-100) to
            // (100,100).
            if ((fullShadow))
            {
                fullShadow = false;
                cornerLeft = new Vector3(-100, -100, 0);
                cornerRight = new Vector3(100, -100, 0);
                cornerLeftProject = new Vector3(-100, 100, 0);
                cornerRightProject = new Vector3(100, 100, 0);
            }

            if ((shadowComp == null))
            {
                shadowComp = shadowMesh.GetComponent(typeof(shadow)) as shadow;
            }

            // The order left, left projection, right projection, right matches the triangle order
            // in shadow, forming the quad.
            shadowComp.warpToShape(cornerLeft, cornerLeftProject, cornerRightProject, cornerRight);
            if ((lightSourceComp == null))
            {
                lightSourceComp = lightSourceObject.GetComponent(typeof(lightSource)) as lightSource;
            }

            // A static pair keeps the first computed shape, because only Awake sets awake back to
            // true.
            if (((!(isDynamic)) && (!(lightSourceComp.isDynamic))))
            {
                awake = false;
            }
        }
    }
}
