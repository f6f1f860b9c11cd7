/*
 * Runs a full-screen spell-drawing pad: while open it pauses game time and hides the move
 * joystick, and the player drags across child MagicPoint objects to link them with lines.
 * BeginDraw arms a stroke, Drawing turns each newly touched point into a line start and ends the
 * previous line there, appending point codes to the shared code string, and EndDraw checks that
 * string with MagicInfo. The Reset coroutine then waits one real second, casts and closes the book
 * on success, and otherwise clears points, lines and code for another try. isDrawable, isDrawing,
 * lastLine, lineList and code carry state between these steps.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Immersion;
namespace Immersion
{
    [DisallowMultipleComponent]
    public class MagicBook : MonoBehaviour
    {
        [SerializeField] private Sprite normalPointSprite;
        [SerializeField] private Sprite activePointSprite;
        [SerializeField] private Material drawingMaterial;
        [SerializeField] private Material failMaterial;
        [SerializeField] private Material goalMaterial;

        [SerializeField] private Button btnExit;

        private bool isDrawable = true;
        private bool isDrawing = false;
        private Touch curTouch;
        private List<LineRenderer> lineList = new List<LineRenderer>();
        private LineRenderer lastLine = null;
        private RaycastHit2D hit;
        private GameObject joystick;

        private MagicPoint[] points;
        private MagicInfo magic;

        private string code = null;

        void Start()
        {
            magic = new MagicInfo();
            // A zero time scale freezes scaled-time gameplay while the book is open; Exit sets it
            // back to 1, and the Reset coroutine times its delay with real time because of this.
            Time.timeScale = 0;
            joystick = GameObject.FindGameObjectWithTag("MoveJoystick");
            joystick.SetActive(false);
            btnExit.onClick.AddListener(Exit);

            // Collected once here; Reset walks this array to clear every point's flags and sprite
            // after each stroke.
            points = GetComponentsInChildren<MagicPoint>();

            GetComponent<Canvas>().worldCamera = Camera.main;
        }

        private void Exit()
        {
            Time.timeScale = 1;
            joystick.SetActive(true);
            Destroy(gameObject);
        }

        void Update()
        {
            // The editor reads the left mouse button, while builds read only the first touch, and
            // only its Moved phase calls Drawing, so a finger held still adds nothing that frame.
            if (Application.isEditor)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    BeginDraw();
                }
                if (Input.GetMouseButton(0))
                {
                    Drawing(Camera.main.ScreenToWorldPoint(Input.mousePosition));
                }

                if (Input.GetMouseButtonUp(0))
                {
                    EndDraw();
                }
            }
            else
            {
                if (Input.touchCount > 0)
                {
                    if (Input.GetTouch(0).phase == TouchPhase.Began)
                    {
                        BeginDraw();
                    }

                    if (Input.GetTouch(0).phase == TouchPhase.Moved)
                    {
                        Drawing(Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position));
                    }

                    if (Input.GetTouch(0).phase == TouchPhase.Ended)
                    {
                        EndDraw();
                    }
                }
            }
        }

        private Vector3 UIToWorldPosition(Vector3 UIPos)
        {
            return Camera.main.ScreenToWorldPoint(UIPos);
        }

        /// <summary>
        /// 开始绘制直线
        /// </summary>
        void BeginDraw()
        {

            // During the one-second result display isDrawable is false, so presses then never
            // start a stroke.
            if (isDrawable)
            {
                isDrawing = true;
            }
        }

        /// <summary>
        /// 绘制过程
        /// </summary>
        void Drawing(Vector3 inputPos)
        {
            if (!isDrawing)
                return;

            // A raycast with zero direction works as a point query, returning the 2D collider
            // under the input position if there is one.
            hit = Physics2D.Raycast(inputPos, Vector2.zero);

            if (hit.collider != null)
            {
                MagicPoint selection = hit.collider.GetComponent<MagicPoint>();

                if (selection != null)
                {
                    Vector3 lineToPos = selection.transform.position;
                    lineToPos.z = selection.transform.position.z + 0.1f;
                    // Trace with points A then B: on A, lastLine is null, so A only starts its own
                    // line and adds A's code; on B, A's line is ended at B and marked
                    // terminal-done, then B starts a line and adds B's code.
                    if (lastLine != null)
                    {
                        MagicPoint lastPoint = lastLine.GetComponent<MagicPoint>();
                        if (selection != lastPoint && lastPoint.isTerminalDone == false)
                        {
                            lastLine.SetPosition(1, lineToPos);
                            lastPoint.isTerminalDone = true;

                            // Returning to a point that already started a line, as in A, B, A,
                            // adds A's code again without a new line, giving codes A+B+A; lastLine
                            // then points at B's finished line, so the stroke cannot grow further.
                            if (selection.isOriginDone)
                            {
                                code += selection.code;
                            }
                        }
                    }
                    // A point is used as a line origin at most once per stroke; later touches of
                    // it only end other lines.
                    if (selection.isOriginDone == false)
                    {
                        LineRenderer newLine = selection.GetComponent<LineRenderer>();
                        if (newLine == null)
                            newLine = selection.gameObject.AddComponent<LineRenderer>();
                        lineList.Add(newLine);
                        newLine.material = drawingMaterial;
                        newLine.SetPosition(0, lineToPos);
                        newLine.SetPosition(1, lineToPos);
                        newLine.GetComponent<MagicPoint>().Active();
                        newLine.SetWidth(0.3f, 0.3f);
                        selection.isOriginDone = true;

                        // Adds this point's code unless the end of the previous line has already
                        // added it.
                        if (selection.isTerminalDone == false)
                        {
                            code += selection.code;
                        }
                        lastLine = newLine;
                    }


                }
            }
        }

        void EndDraw()
        {
            if (!isDrawing)
                return;

            isDrawing = false;

            // Dropping lastLine means no later Drawing call can extend a line from this stroke.
            lastLine = null;

            bool success = true;
            // Validate needs an exact match on the whole code; if no point was touched, code is
            // still null and the check fails.
            success = magic.Validate(code);

            Debug.Log(code);
            for (int i = 0; i < lineList.Count; i++)
            {
                lineList[i].material = success ? goalMaterial : failMaterial;
            }

            ResetDrawable(success);
        }

        void ResetDrawable(bool result)
        {
            StartCoroutine(Reset(result));
        }

        IEnumerator Reset(bool result)
        {
            isDrawable = false;
            // Real time is used because Time.timeScale is 0 while the book is open, so scaled-time
            // waits would not advance.
            float lastTime = Time.realtimeSinceStartup;
            while (true)
            {
                if (Time.realtimeSinceStartup - lastTime > 1)
                {
                    break;
                }

                yield return null;
            }

            if (result)
            {
                Debug.Log("True");
                magic.Cast(code);
                Exit();
            }


            isDrawable = true;
            for (int i = 0; i < points.Length; i++)
            {
                points[i].Normalize();
                points[i].isOriginDone = false;
                points[i].isTerminalDone = false;
            }
            for (int i = 0; i < lineList.Count; i++)
            {
                // Only the LineRenderer component is destroyed, so on the next stroke Drawing
                // finds none on the point and adds a fresh one.
                Destroy(lineList[i]);
            }
            lineList.Clear();
            // Reset to null so the next stroke's codes start from an empty concatenation.
            code = null;
        }
    }
}
