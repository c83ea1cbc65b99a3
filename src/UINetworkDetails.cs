/*
 * Shows Photon's round-trip time as milliseconds text, refreshed each frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class UINetworkDetails : MonoBehaviour
{
    public Text displayPing;

    void Update()
    {
        displayPing.text = PhotonNetwork.networkingPeer.RoundTripTime + "ms";
    }
}
