/*
 * Deactivates one UI object, chosen by its index in uiObjects.
 */
using UnityEngine;
using UnityEngine.UI;

public class InvisibleUIObjManager : MonoBehaviour
{
    public GameObject[] uiObjects;

    public void hideObject(int index)
    {
        uiObjects[index].SetActive(false);
    }
}
