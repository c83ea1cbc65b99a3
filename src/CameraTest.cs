using UnityEngine;
using Rewired;

public class CameraTest : MonoBehaviour {
  public int playerId = 1;

  Player player;
  bool boosting;

  void Awake() {
    player = ReInput.players.GetPlayer(playerId);
    // A press while boosting ends the boost. A press while not boosting logs a quickboost.
    player.AddInputEventDelegate(OnQuickboost, UpdateLoopType.Update, InputActionEventType.ButtonJustPressed, "Boost");
    float threshold = 0.1f;
    // Boost start fires only while the raw Boost axis is above 0.1.
    player.AddInputEventDelegate(OnBoostStart, UpdateLoopType.Update, InputActionEventType.AxisRawPositive, "Boost", threshold);
  }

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
