/*
 * A trigger that reports hazard entry and exit to the map-bounds handler, passing the GetPlayer
 * result for the collider without a null check.
 */
using UnityEngine;

public class MapHazardCollider : MonoBehaviour 
{
	private void OnTriggerEnter(Collider collider)
	{
		if (GameMain.MapBounds == null)
		{
			return;
		}

		GameMain.MapBounds.OnEnterHazard(GameMain.Players.GetPlayer(collider.gameObject));
	}

	private void OnTriggerExit(Collider collider)
	{
		if (GameMain.MapBounds == null)
		{
			return;
		}

		GameMain.MapBounds.OnLeaveHazard(GameMain.Players.GetPlayer(collider.gameObject));
	}
}
