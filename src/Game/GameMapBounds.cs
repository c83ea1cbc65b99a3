/*
 * Tracks four zone flags for each player, fed by the On-Enter and On-Leave calls, and re-evaluates
 * that player after every change. Being in the hazard always rings the player out. The return-zone
 * rules flash warnings on the player's UIGameWarningOverlay and ring out a player who is outside
 * both the map and the ring. A ring-out spawns ringOutFX at the player and reports a hit through
 * the player's network engine. SetEnabled switches all bound colliders on or off together.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
	public class GameMapBounds : MonoBehaviour 
	{
        public MapBoundCollider[] boundsColliders;
        public GameObject ringOutFX;

        /// <summary>
        /// Each player's own set of zone flags.
        /// </summary>
        private class ZoneState
        {
            public bool inHazard = false;
            public bool inMap = true;
            public bool inRing = true;
            public bool inReturn = true;
        }

        /// <summary>
        /// Keyed by player object; entries are created on first use and never removed.
        /// </summary>
        private readonly Dictionary<LocalPlayer, ZoneState> zones = new Dictionary<LocalPlayer, ZoneState>();

        /// <summary>
        /// Creates the entry on first use. Its defaults (inside map, ring and return, outside
        /// hazard) mean a player counts as in play until a leave call says otherwise.
        /// </summary>
        private ZoneState Zone(LocalPlayer player)
        {
            ZoneState zone;
            if (!zones.TryGetValue(player, out zone))
            {
                zone = new ZoneState();
                zones[player] = zone;
            }
            return zone;
        }

        public void SetEnabled(bool val)
        {
            foreach (MapBoundCollider boundsCollider in boundsColliders)
            {
                // Skips empty array slots, so a missing collider reference does not stop the
                // others from toggling.
                if (boundsCollider != null)
                {
                    boundsCollider.gameObject.SetActive(val);
                }
            }
        }

        public void OnEnterMap(LocalPlayer player)
        {
            Zone(player).inMap = true;
            Evaluate(player);
        }

        public void OnLeaveMap(LocalPlayer player)
        {
            Zone(player).inMap = false;
            Evaluate(player);
        }

        public void OnEnterHazard(LocalPlayer player)
        {
            Zone(player).inHazard = true;
            Evaluate(player);
        }

        public void OnLeaveHazard(LocalPlayer player)
        {
            Zone(player).inHazard = false;
            Evaluate(player);
        }

        public void OnEnterRing(LocalPlayer player)
        {
            Zone(player).inRing = true;
            Evaluate(player);
        }

        public void OnLeaveRing(LocalPlayer player)
        {
            Zone(player).inRing = false;
            Evaluate(player);
        }

        public void OnEnterReturn(LocalPlayer player)
        {
            Zone(player).inReturn = true;
            Evaluate(player);
        }

        public void OnLeaveReturn(LocalPlayer player)
        {
            Zone(player).inReturn = false;
            Evaluate(player);
        }
		
        private void Evaluate(LocalPlayer player)
        {
            PlayerHealth health = player.GetComponent<PlayerHealth>();
            // Dead players are ignored, so later zone changes cannot ring out a player again after
            // a ring-out; the player must have a PlayerHealth.
            if (!health.Alive)
            {
                return;
            }

            UIGameWarningOverlay overlay = player.gameObject.GetComponentInChildren<UIGameWarningOverlay>();
            ZoneState zone = Zone(player);

            // Hazard overrides everything else. The return-zone cases apply only while inReturn is
            // set; outside it nothing changes. Being inside the map but outside the ring matches
            // no case and leaves the overlay as it was.
            if (zone.inHazard)
            {
                if (overlay != null)
                    overlay.FlashHazard();

                RingOut(player);
            }
            else if (zone.inReturn)
            {
                // Out of play zone, door closed
                if (!zone.inMap && zone.inRing)
                {
                    if (overlay != null)
                        overlay.FlashRingIn();
                }
                // Out of play zone, door open
                else if (!zone.inMap && !zone.inRing)
                {
                    if (overlay != null)
                        overlay.FlashRingOut();

                    RingOut(player);
                }
                // Back in play zone
                else if (zone.inMap && zone.inRing)
                {
                    if (overlay != null)
                        overlay.RemoveFlash();
                }
            }
        }

        private void RingOut(LocalPlayer player)
        {
            // Play sound
            if (ringOutFX != null)
            {
                GameObject ring = Instantiate(ringOutFX);
                ring.transform.position = player.gameObject.transform.position;
            }

            // sploded
            PlayerNetwork network = player.GetComponent<PlayerNetwork>();
            // Passes the player's own object with positive infinity as the second argument and
            // zeros for the last two.
            network.Engine.OnMeleeAttackConnect(network.gameObject, float.PositiveInfinity, 0, 0);
        }
	}
}
