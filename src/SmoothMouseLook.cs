/*
 * Turns a camera from player look input and smooths the motion by averaging accumulated yaw and
 * pitch over a sliding window of recent physics steps. Nothing rotates until Initialize supplies
 * the input source; Initialize also replaces both sensitivities with the value from Settings. The
 * averaged angles are clamped and applied on top of originalRotation, which ApplyRotation can
 * reset to face a given player direction.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Camera-Control/Smooth Mouse Look")]
public class SmoothMouseLook : MonoBehaviour
{

    public float sensitivityX = 15F;
    public float sensitivityY = 15F;

    public float minimumX = -360F;
    public float maximumX = 360F;

    public float minimumY = -60F;
    public float maximumY = 60F;

    /// <summary>
    /// Window length: once a list reaches this size its oldest entry is dropped, so at most
    /// frameCounter - 1 samples are averaged, 19 for the default of 20.
    /// </summary>
    public float frameCounter = 20;

    float rotationX = 0F;
    float rotationY = 0F;

    private List<float> rotArrayX = new List<float>();
    private float rotAverageX = 0F;

    private List<float> rotArrayY = new List<float>();
    private float rotAverageY = 0F;

    private bool initialized = false;
    private PlayerInput input;
    private Transform reference;
    private Quaternion originalRotation;


    void Start()
    {
        // Freezing physics rotation leaves this script as the only thing turning the object.
        if (GetComponent<Rigidbody>())
            GetComponent<Rigidbody>().freezeRotation = true;
        
        originalRotation = transform.rotation;
    }

    public void Initialize(Transform reference, PlayerInput input)
    {
        this.reference = reference;
        this.input = input;

        initialized = true;
        sensitivityX = Settings.MouseSensitivity;
        sensitivityY = Settings.MouseSensitivity;
    }

    public void ApplyRotation(Vector3 eulerAngles, Vector3 playerForward)
    {
        // Clears the accumulated angles and their history, so the averaged rotation restarts at
        // zero relative to the new base.
        rotationX = 0;
        rotationY = 0;

        rotArrayX.Clear();
        rotArrayY.Clear();

        // Flattens the direction onto the horizontal plane so the base rotation carries no pitch.
        Vector3 xOnlyForward = new Vector3(playerForward.x, 0.0f, playerForward.z);
        originalRotation = Quaternion.LookRotation(xOnlyForward.normalized, Vector3.up);
    }

    /*
    * Adding all rotationX values into an array
    */
    void FixedUpdate()
    {
        if (!initialized)
            return;

        rotAverageY = 0f;
        rotAverageX = 0f;

        rotationX += input.CameraX * sensitivityX;
        rotationY += input.CameraY * sensitivityY;

        // Pitch is held to ±35 degrees before averaging, in addition to the minimumY/maximumY
        // clamp applied to the average.
        rotationY = Mathf.Clamp(rotationY, -35, 35);

        rotArrayY.Add(rotationY);
        rotArrayX.Add(rotationX);

        if (rotArrayY.Count >= frameCounter)
        {
            rotArrayY.RemoveAt(0);
        }
        if (rotArrayX.Count >= frameCounter)
        {
            rotArrayX.RemoveAt(0);
        }

        for (int j = 0; j < rotArrayY.Count; j++)
        {
            rotAverageY += rotArrayY[j];
        }
        for (int i = 0; i < rotArrayX.Count; i++)
        {
            rotAverageX += rotArrayX[i];
        }

        // Averages the window: for example, samples 0, 10 and 20 give 10, so a sudden turn is
        // eased in over several steps.
        rotAverageY /= rotArrayY.Count;
        rotAverageX /= rotArrayX.Count;

        rotAverageY = ClampAngle(rotAverageY, minimumY, maximumY);
        rotAverageX = ClampAngle(rotAverageX, minimumX, maximumX);

        Quaternion yQuaternion = Quaternion.AngleAxis(rotAverageY, Vector3.left);
        Quaternion xQuaternion = Quaternion.AngleAxis(rotAverageX, Vector3.up);

        // Yaw about world up is applied before pitch about the left axis, so the pitch happens in
        // the already-yawed frame.
        transform.localRotation = originalRotation * xQuaternion * yQuaternion;
    }

    /// <summary>
    /// Reduces the angle with % 360, which keeps its sign (-370 becomes -10), then clamps it to
    /// [min, max].
    /// </summary>
    public static float ClampAngle(float angle, float min, float max)
    {
        angle = angle % 360;
        if ((angle >= -360F) && (angle <= 360F))
        {
            if (angle < -360F)
            {
                angle += 360F;
            }
            if (angle > 360F)
            {
                angle -= 360F;
            }
        }
        return Mathf.Clamp(angle, min, max);
    }

    public void Turn(int degrees)
    {
        // Adds directly to the accumulated yaw, so the turn is eased in through the averaging
        // window rather than applied at once.
        rotationX += degrees;
    }
}
