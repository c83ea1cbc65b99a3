using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Spectator camera: follows one of the registered mechs from one of several camera set-ups.
/// Targets and set-ups are cycled by the spectator input.
/// </summary>
public class SpectatorCamera : MonoBehaviour
{
    /// <summary>
    /// Camera positions in the target's frame: x to its right, y up, z forward.
    /// </summary>
    public Vector3[] cameraOffsets =
    {
        new Vector3(0f, 6f, -14f),
        new Vector3(12f, 4f, 0f),
        new Vector3(0f, 25f, -6f)
    };
    public float lookHeight = 3f;
    public float followSpeed = 5f;

    private List<Transform> targets = new List<Transform>();
    private int targetIndex;
    private int cameraIndex;
    private bool isRunning;

    public void AddTarget(Transform target)
    {
        targets.Add(target);
    }

    /// <summary>
    /// Starts following the first target, placing the camera at once.
    /// </summary>
    public void Run()
    {
        isRunning = true;
        targetIndex = 0;
        Follow(1f);
    }

    /// <summary>
    /// Indices past the registered targets are ignored, e.g. target 4 in a three-mech match.
    /// </summary>
    public void SwitchTarget(int index)
    {
        if (index >= 0 && index < targets.Count)
        {
            targetIndex = index;
        }
    }

    public void SwitchTargetUp()
    {
        if (targets.Count > 0)
        {
            targetIndex = (targetIndex + 1) % targets.Count;
        }
    }

    public void SwitchTargetDown()
    {
        if (targets.Count > 0)
        {
            targetIndex = (targetIndex + targets.Count - 1) % targets.Count;
        }
    }

    public void SwitchCamera(int index)
    {
        if (index >= 0 && index < cameraOffsets.Length)
        {
            cameraIndex = index;
        }
    }

    public void SwitchCameraUp()
    {
        cameraIndex = (cameraIndex + 1) % cameraOffsets.Length;
    }

    public void SwitchCameraDown()
    {
        cameraIndex = (cameraIndex + cameraOffsets.Length - 1) % cameraOffsets.Length;
    }

    private void LateUpdate()
    {
        if (isRunning)
        {
            Follow(Mathf.Clamp01(followSpeed * Time.deltaTime));
        }
    }

    /// <summary>
    /// Moves the given fraction of the way to the set-up position, then looks at the target.
    /// </summary>
    private void Follow(float t)
    {
        if (targets.Count == 0 || targets[targetIndex] == null)
        {
            return;
        }

        Transform target = targets[targetIndex];
        Vector3 offset = cameraOffsets[cameraIndex];
        Vector3 goal = target.position + target.right * offset.x + Vector3.up * offset.y + target.forward * offset.z;
        transform.position = Vector3.Lerp(transform.position, goal, t);
        transform.LookAt(target.position + Vector3.up * lookHeight);
    }
}
