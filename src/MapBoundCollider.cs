/*
 * A trigger volume that reports players entering or leaving it to the map-bounds handler, picking
 * the handler method by its configured BoundsType. Colliders that do not resolve to a player are
 * ignored, and so are all events while no MapBounds exists.
 */
using UnityEngine;

public class MapBoundCollider : MonoBehaviour 
{
	#region Enumerations
	public enum BoundsType
	{
		Map,
		Ring,
		Hazard,
		Return
	}
	#endregion

	#region Properties
	public BoundsType boundsType;
	#endregion

	private void OnTriggerEnter(Collider collider)
	{
		if (GameMain.MapBounds == null)
		{
			return;
		}

		// Resolves the collider's object to a player; any object that is not a player yields null
		// and is skipped.
		Game.LocalPlayer player = GameMain.Players.GetPlayer(collider.gameObject);
		if (player == null)
		{
			return;
		}

		switch (boundsType)
		{
			case BoundsType.Map:
				GameMain.MapBounds.OnEnterMap(player);
				break;
			case BoundsType.Hazard:				
				GameMain.MapBounds.OnEnterHazard(player);
				break;
			case BoundsType.Ring:
				GameMain.MapBounds.OnEnterRing(player);
				break;
			case BoundsType.Return:
				GameMain.MapBounds.OnEnterReturn(player);
				break;
		}
	}

	private void OnTriggerExit(Collider collider)
	{
		if (GameMain.MapBounds == null)
		{
			return;
		}
		
		Game.LocalPlayer player = GameMain.Players.GetPlayer(collider.gameObject);
		if (player == null)
		{
			return;
		}

		// Return has only an enter handler, so leaving a Return volume is not reported.
		switch (boundsType)
		{
			case BoundsType.Map:
				GameMain.MapBounds.OnLeaveMap(player);
				break;
			case BoundsType.Hazard:				
				GameMain.MapBounds.OnLeaveHazard(player);
				break;
			case BoundsType.Ring:
				GameMain.MapBounds.OnLeaveRing(player);
				break;
		}
	}
}
