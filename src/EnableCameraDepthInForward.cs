using UnityEngine;

// This script enables the camera to generate a depth texture when the rendering path is set to forward.
// Place this on the main camera of your scene if you need depth buffer information in your shaders 
// (e.g. required for soft particles, some image effects or if using depth-dependant fog)
[RequireComponent(typeof(Camera))]
public class EnableCameraDepthInForward : MonoBehaviour {
    /// <summary>
    /// Runs once at Start. Later changes to depthTextureMode are not reverted.
    /// </summary>
    private void Start() {
        Set();
    }

    private void Set() {
        // A mode is only set when none is present, so flags that are already set are kept as they
        // are.
        if (GetComponent<Camera>().depthTextureMode == DepthTextureMode.None) {
            GetComponent<Camera>().depthTextureMode = DepthTextureMode.Depth;
        }
    }
}
