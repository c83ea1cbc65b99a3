// Stand-in for Standard Assets' AutoMoveAndRotate (with the project's Reset and SetRotationEnabled): moves and turns its transform each frame.
using UnityEngine;

namespace UnityStandardAssets.Utility
{
    public class AutoMoveAndRotate : MonoBehaviour
    {
        public Vector3 moveUnitsPerSecond;      // local axes
        public Vector3 rotateDegreesPerSecond;  // local axes
        public bool ignoreTimescale;

        bool rotationEnabled = true, started;
        Quaternion startRotation;

        void Start()
        {
            startRotation = transform.localRotation;
            started = true;
        }

        void Update()
        {
            float dt = ignoreTimescale ? Time.unscaledDeltaTime : Time.deltaTime;
            transform.localPosition += transform.localRotation * (moveUnitsPerSecond * dt);
            if (rotationEnabled) transform.localRotation = transform.localRotation * Quaternion.Euler(rotateDegreesPerSecond * dt);
        }

        // Turns back to the rotation it started with.
        public void Reset()
        {
            if (started) transform.localRotation = startRotation;
        }

        public void SetRotationEnabled(bool enabled) { rotationEnabled = enabled; }
    }
}
