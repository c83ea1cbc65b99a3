/*
 * Drives an on-screen floating joystick from touch input. Each Update reads the last touch in
 * Input.touches and shows and centres the base where that touch begins. It lets the base drift
 * after a moving finger and places the thumb toward the finger within visualDistLimit. The same
 * pass stores a direction and a distance clamped to distLimit, which the two getters hand to
 * callers as the stick reading.
 */
using UnityEngine;
using UnityEngine.UI;
using Rewired;

public class AutoJoystick : MonoBehaviour
{
    private bool wasValidTouch;

    private float joyDist;
    public float dist;
    /// <summary>
    /// Cap on the distance used for the reading; GetJoystickNormalizedValue divides by it, so with
    /// 100 a finger 50 px from the base reads 0.5 and one 150 px away is clamped and reads 1.
    /// </summary>
    public float distLimit;
    /// <summary>
    /// Cap on how far the thumb graphic is drawn from the base, kept apart from the cap on the
    /// reading.
    /// </summary>
    public float visualDistLimit;

    public RectTransform joystickBase;
    public RectTransform joystickThumb;

    private Vector3 initialMouseDownPos;
    private Vector3 curMouseDownPos;

    private Vector3 baseVisualPos;
    private Vector3 thumbVisualPos;
    private Vector3 joystickDir;

    private Touch joystickTouch;

    private PlayerMovement playerMovement;

    void Start()
    {
        //Initialize base joystick position
        baseVisualPos = joystickBase.position;
    }

    void UpdateJoystickVisuals()
    {
        if (Input.touchCount > 0)
        {
            for (int i = 0; i < Input.touches.Length; i++)
            {
                // The loop keeps only the final entry, so with several fingers down the joystick
                // follows the last touch in the array.
                joystickTouch = Input.touches[i];
            }

            //Joystick pressed this frame
            if (joystickTouch.phase == TouchPhase.Began)
            {
                wasValidTouch = true;

                joystickBase.gameObject.SetActive(true);

                joystickThumb.gameObject.SetActive(true);
                
                baseVisualPos = joystickTouch.position;
            }

            //Joystick should be followed
            if (joystickTouch.phase == TouchPhase.Moved)
            {
                Debug.Log("Joystick Delta Pos: " + joystickTouch.deltaPosition);
                //If the touch movement is over a certain threshold, we start repositioning the joystick
                if (joystickTouch.deltaPosition.magnitude >= 0.15f)
                {
                    // Moves the base a share of the remaining gap each frame: at 60 fps that is
                    // 5/60, about 8%, so the base trails a dragging finger.
                    baseVisualPos = Vector3.Lerp(baseVisualPos, joystickTouch.position, Time.deltaTime * 5);
                }
            }

            if (joystickTouch.phase == TouchPhase.Moved || joystickTouch.phase == TouchPhase.Stationary)
            {
                //Reposition the joystick thumb
                thumbVisualPos = joystickTouch.position;

                joystickDir = thumbVisualPos - baseVisualPos;
                // A thumb sitting exactly on the base gives a zero vector, which Normalize leaves
                // at zero, so the direction reads as none.
                joystickDir.Normalize();

                joyDist = Vector3.Distance(thumbVisualPos, baseVisualPos);
                joyDist = Mathf.Clamp(joyDist, -distLimit, visualDistLimit);

                joystickThumb.position = baseVisualPos + (joystickDir * joyDist);

                // Distance is measured again so that the value callers read is capped by distLimit
                // rather than by the visual cap.
                joyDist = Vector3.Distance(thumbVisualPos, baseVisualPos);
                joyDist = Mathf.Clamp(joyDist, -distLimit, distLimit);

               
            }

            //Joystick let go
            if (Input.touches[0].phase == TouchPhase.Ended)
            {
                wasValidTouch = false;
            }
        }
        else
        {
            wasValidTouch = false;
            // No finger on the screen: the joystick reads as no input.
            joyDist = 0;
            joystickDir = Vector3.zero;
        }

        JoystickUpdate();
    }

    void JoystickUpdate()
    {
        if (joystickTouch.phase == TouchPhase.Began)
        {
        }

        if (joystickTouch.phase == TouchPhase.Moved)
        {
        }

        if (joystickTouch.phase == TouchPhase.Stationary)
        {
        }

        if (joystickTouch.phase == TouchPhase.Ended)
        {
        }
    }

    public float GetJoystickNormalizedValue()
    {
        Debug.Log(joyDist / distLimit);
        return joyDist / distLimit;
    }

    public Vector3 GetJoystickNormalizedDirection()
    {
        return joystickDir;
    }

    void Update()
    {
        UpdateJoystickVisuals();
    }
}
