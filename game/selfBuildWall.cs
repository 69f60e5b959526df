/*
 * Animates a wall assembling from small pieces. Awake divides the object's x/y scale into a grid
 * of piece centers. Main hides the wall's renderer and creates an empty parent object. While
 * shouldBuild is set, FixedUpdate spawns one piece per interval; each grows from zero scale,
 * slides in from a random side and spins from 180°. Once the last piece's tween should be done,
 * the parent and all its pieces are destroyed and the wall's own renderer is shown again.
 * pieceCloud exists only after Main, so Main must run before the first piece spawns.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;
 
[Serializable]
public class selfBuildWall : MonoBehaviour
{
    public float pieceWidth = 0.1f;
    public float pieceHeight = 0.1f;
    public float pieceBuildTime = 0.5f;
    public float pieceBuildInterval = 0.2f;
    public int pieceSlideInScale = 2;
    public string growDirection = "vertical";
    public int xDirection = 1;
    public int yDirection = 1;
    public float buildDelay;
    public bool shouldBuild;
    public GameObject pieceObject;
    private float timePlace;
    private int nextPiece;
    private int xPieceNo;
    private int yPieceNo;
    /// <summary>
    /// Parallel lists of piece centers, stored as objects and indexed in spawn order.
    /// </summary>
    private UnityScript.Lang.Array pieceX = new UnityScript.Lang.Array();
    private UnityScript.Lang.Array pieceY = new UnityScript.Lang.Array();
    private GameObject pieceCloud;
    public void Awake()
    {
        // Truncation drops any partial piece: a width of 1.05 with pieceWidth 0.1 gives 10
        // columns.
        xPieceNo = (int)(transform.localScale[0] / pieceWidth);
        yPieceNo = (int)(transform.localScale[1] / pieceHeight);
        pieceX.length = (xPieceNo * yPieceNo);
        pieceY.length = (xPieceNo * yPieceNo);
        int i;
        for (i = 0; (i < xPieceNo); i++)
        {
            for (int j = 0; (j < yPieceNo); j++)
            {
                // "vertical" stores cells row by row (index j*xPieceNo+i), so each row fills
                // before the next one in y. Any other value stores them column by column, so the
                // wall grows along x.
                if ((growDirection == "vertical"))
                {
                    // A direction of 1 starts at the left or bottom edge, and -1 starts at the
                    // opposite edge. Example: position 0, width 1, pieceWidth 0.1 and xDirection 1
                    // put column 0 at -0.45 and column 1 at -0.35.
                    pieceX[((j * xPieceNo) + i)] = ((transform.position[0] - (xDirection * (transform.localScale[0] / 2)))) + (xDirection * ((pieceWidth / 2) + (i * pieceWidth)));
                    pieceY[((j * xPieceNo) + i)] = ((transform.position[1] - (yDirection * (transform.localScale[1] / 2)))) + (yDirection * ((pieceHeight / 2) + (j * pieceHeight)));
                }
                else
                {
                    pieceY[((i * yPieceNo) + j)] = ((transform.position[1] - (yDirection * (transform.localScale[1] / 2)))) + (yDirection * ((pieceHeight / 2) + (j * pieceHeight)));
                    pieceX[((i * yPieceNo) + j)] = ((transform.position[0] - (xDirection * (transform.localScale[0] / 2)))) + (xDirection * ((pieceWidth / 2) + (i * pieceWidth)));
                }
            }
        }
    }

    public virtual void FixedUpdate()
    {
        if ((shouldBuild))
        {
            timePlace += Time.deltaTime;
            // Piece n appears once the elapsed time passes buildDelay + n*interval. At most one
            // piece spawns per fixed step, so an interval shorter than the step makes pieces fall
            // behind schedule.
            if ((((timePlace > (buildDelay + (nextPiece * pieceBuildInterval)))) && ((nextPiece < pieceX.length))))
            {
                // Random.value can return 1, giving side 4. That value matches no branch, so the
                // piece gets zero slide and zero spin.
                float side = (UnityEngine.Random.value * 4);
                side = Mathf.Floor(side);
                int slideX = 0;
                int slideY = 0;
                int spinSign = 0;
                if ((side == 0))
                {
                    slideX = 1;
                    slideY = 0;
                    spinSign = 1;
                }
                else
                {
                    if ((side == 1))
                    {
                        slideX = -1;
                        slideY = 0;
                        spinSign = 1;
                    }
                    else
                    {
                        if ((side == 2))
                        {
                            slideX = 0;
                            slideY = 1;
                            spinSign = -1;
                        }
                        else
                        {
                            if ((side == 3))
                            {
                                slideX = 0;
                                slideY = -1;
                                spinSign = -1;
                            }
                        }
                    }
                }

                // Pieces sit on the wall's front face, at its z minus half its depth. The stored
                // values are unboxed to floats.
                GameObject piece = Instantiate(pieceObject, new Vector3(RuntimeServices.UnboxSingle(pieceX[nextPiece]), RuntimeServices.UnboxSingle(pieceY[nextPiece]), transform.position[2] - (transform.localScale[2] / 2)), Quaternion.identity) as GameObject;
                piece.transform.localScale = new Vector3(pieceWidth, pieceHeight, piece.transform.localScale[2]);
                // Rest values are captured before the piece is shrunk, offset and rotated, and
                // become the tween targets.
                Vector3 restScale = piece.transform.localScale;
                Vector3 restPosition = piece.transform.position;
                Vector3 restRotation = piece.transform.rotation.eulerAngles;
                Debug.Log("selfBuildWall!!!");
                piece.transform.localScale = new Vector3(0, 0, 0);
                // Scaling finishes in half the build time, while moving and rotating take the full
                // time.
                LeanTween.scale(piece, restScale, (pieceBuildTime / 2));
                piece.transform.position = new Vector3((piece.transform.position[0] + (slideX * pieceSlideInScale)), (piece.transform.position[1] + (slideY * pieceSlideInScale)), piece.transform.position[2]);
                LeanTween.move(piece, restPosition, pieceBuildTime);
                piece.transform.rotation = Quaternion.Euler(new Vector3(0, 0, (180 * spinSign)));
                LeanTween.rotate(piece, restRotation, pieceBuildTime);
                // Parenting lets the single Destroy at the end remove every piece.
                piece.transform.parent = pieceCloud.transform;
                nextPiece++;
            }

            // Example: 100 pieces, interval 0.2, build time 0.5 and no delay finish at 20.5
            // seconds. The last piece starts after 19.8 seconds, so its tween is done by then.
            if ((timePlace > (buildDelay + ((pieceX.length * pieceBuildInterval) + pieceBuildTime))))
            {
                Destroy(this.pieceCloud);
                shouldBuild = false;
                renderer.enabled = true;
            }
        }
    }

    public virtual void Main()
    {
        pieceCloud = new GameObject();
        renderer.enabled = false;
    }
}
