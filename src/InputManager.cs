/*
 * Each frame merges the left mouse button and the first touch into flags that other code reads.
 * keyDown, keyHeld and keyUp describe only the current frame. downPosition holds the latest
 * pointer position.
 */
using UnityEngine;

public class InputManager : MonoBehaviour {

    #region Singleton
    public static InputManager sInst;
    #endregion

    public bool keyDown = false;
    public bool keyHeld = false;
    public Vector2 downPosition = Vector2.zero;
    public bool keyUp = false;

    void Awake()
    {
        Global.Assert(sInst == null, "Singleton fail. Instance already exists: " + sInst);
        sInst = this;
    }

    void Update()
    {
        // Cleared each frame so the flags hold only for one frame. downPosition is not cleared and
        // keeps the last position.
        keyDown = false;
        keyUp = false;
        keyHeld = false;

        // mouse stuff
        if (Input.GetMouseButtonDown(0)) keyDown = true;
        if (Input.GetMouseButton(0))
        {
            keyHeld = true;
            downPosition = Input.mousePosition;
        }
        if (Input.GetMouseButtonUp(0)) keyUp = true;

        if (Input.touchCount > 0)
        {
            if (Input.touches[0].phase == TouchPhase.Began)
            {
                keyDown = true;
            }
            // An ended or canceled touch sets keyUp, so the check below does not mark it as held
            // from the touch.
            if (Input.touches[0].phase == TouchPhase.Ended || Input.touches[0].phase == TouchPhase.Canceled)
            {
                keyUp = true;
            }
            if (!keyUp)
            {
                keyHeld = true;
            }

            // Written after the mouse branch, so the touch position wins when both are present.
            downPosition = Input.touches[0].position;

        }
    }
}
