/*
 * Holds radar data: an icon with its owner, a shared player transform and a map scale.
 */
using UnityEngine;
using UnityEngine.UI;

internal class Bleep
{
    public Image icon;
    public GameObject owner;
}

public class UIGameRadar : MonoBehaviour
{
    public static Transform playerPos;
    
    public float mapScale = 0.3f;
}
