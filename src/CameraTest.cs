/*
 * Logs how the Boost button is used: a fresh press logs a quickboost, unless a held boost has set
 * the boosting flag, in which case it logs the end of the boost and clears the flag.
 */
using UnityEngine;
using Rewired;

public class CameraTest : MonoBehaviour {
  public int playerId = 1;

  Player player;
  bool boosting;

  void Awake() {
    player = ReInput.players.GetPlayer(playerId);
    player.AddInputEventDelegate(OnQuickboost, UpdateLoopType.Update, InputActionEventType.ButtonJustPressed, "Boost");
    // Boost start fires while the raw Boost axis is active (not zero).
    player.AddInputEventDelegate(OnBoostStart, UpdateLoopType.Update, InputActionEventType.AxisRawActive, "Boost");
  }

  /// <summary>
  /// The handlers registered in Awake are removed here so the player stops calling into this
  /// destroyed component.
  /// </summary>
  void OnDestroy() {
    player.RemoveInputEventDelegate(OnQuickboost);
    player.RemoveInputEventDelegate(OnBoostStart);
  }

  void OnQuickboost(InputActionEventData data) {
    if (boosting) {
      Debug.Log("Boost End");
      boosting = false;
    }
    else {
      Debug.Log("Quickboost");
    }
  }

  void OnBoostStart(InputActionEventData data) {
    Debug.Log("Boost Start");
    boosting = true;
  }

}
