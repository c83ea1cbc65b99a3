/*
 * Holds a body part object and its right and left hand attachment points.
 */
using UnityEngine;

public class BodyPart : MonoBehaviour
{
    public GameObject bodyPartObject;
    public Transform handR; // attachment point
    public Transform handL;
}
