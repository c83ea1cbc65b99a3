/*
 * Emulates analog sticks from keyboard and mouse. Awake stores this instance in the static
 * _instance and starts a coroutine that turns mouse movement into a screen-relative delta. Update
 * ramps the left stick from the WASD keys. The right-stick getters read the MouseX and MouseY
 * input axes directly.
 */
using UnityEngine;
using System.Collections;

//Keyboard Mouse Controller
public class KBMController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so with several instances the last one to wake is the one held.
    /// </summary>
    public static KBMController _instance;

    [SerializeField]
    float incrementVal;
    [SerializeField]
    float leftStickX;
    [SerializeField]
    float leftStickY;
    [SerializeField]
    float rightStickY;
    [SerializeField]
    float rightStickX;
    [SerializeField]
    float maxDelta;
    [SerializeField]
    float mouseSensitivity;
    [SerializeField]
    Vector2 mouseDeltaPercentage;
    [SerializeField]
    Vector2 mouseDelta;
    [SerializeField]
    Vector2 mouseBefore;
    [SerializeField]
    Vector2 mouseNow;

    public float GetLeftStickX()
    {
        return leftStickX;
    }

    public float GetLeftStickY()
    {
        return leftStickY;
    }

    public float GetRightStickX()
    {
        return Input.GetAxis("MouseX");
    }

    public float GetRightStickY()
    {
        return Input.GetAxis("MouseY");
    }

    void CalculateLeftStick()
    {
        // A is tested before D, so when both are held only A counts; holding a key moves the value
        // by incrementVal per second, so with 2 a full deflection takes half a second.
        if (Input.GetKey(KeyCode.A))
        {
            leftStickX -= Time.deltaTime * incrementVal;
        }
        else if (Input.GetKey(KeyCode.D))
        {
            leftStickX += Time.deltaTime * incrementVal;
        }
        else
        {
            // A released key eases the value back toward zero rather than snapping it.
            leftStickX = Mathf.Lerp(leftStickX, 0, Time.deltaTime * incrementVal);
        }

        leftStickX = Mathf.Clamp(leftStickX, -1, 1);

        if (Input.GetKey(KeyCode.W))
        {
            leftStickY += Time.deltaTime * incrementVal;
        }
        else if (Input.GetKey(KeyCode.S))
        {
            leftStickY -= Time.deltaTime * incrementVal;
        }
        else
        {
            leftStickY = Mathf.Lerp(leftStickY, 0, Time.deltaTime * incrementVal);
        }

        leftStickY = Mathf.Clamp(leftStickY, -1, 1);
    }

    IEnumerator MouseDeltaCoroutine()
    {
        while (true)
        {
            float xDirection = 0;
            float yDirection = 0;

            mouseBefore = Input.mousePosition;
            yield return new WaitForEndOfFrame();
            mouseNow = Input.mousePosition;

            mouseDelta = mouseNow - mouseBefore;

            mouseDeltaPercentage.x = mouseDelta.x / Screen.width;
            mouseDeltaPercentage.y = mouseDelta.y / Screen.height;
            // The screen fractions are scaled by 10: a 96 px move on a 1920 px wide screen gives
            // 0.05, then 0.5.
            mouseDeltaPercentage *= 10f;

            rightStickX = mouseDeltaPercentage.x;
            rightStickY = mouseDeltaPercentage.y;
        }
    }

    void Awake()
    {
        _instance = this;
        StartCoroutine(MouseDeltaCoroutine());
    }

    void Update()
    {
        CalculateLeftStick();
    }
}
