using UnityEngine;

namespace Game
{
	/// <summary>
	/// Tracks map, ring, return and hazard zones and rings out a player who leaves.
	/// </summary>
	public class GameMapBounds : MonoBehaviour 
	{
        public MapBoundCollider[] boundsColliders;
        public GameObject ringOutFX;

        /// <summary>
        /// One shared set of flags for all players, so zone events from different players mix.
        /// </summary>
        private bool inHazard = false;
        private bool inMap = true;
        private bool inRing = true;
        private bool inReturn = true;

        public void SetEnabled(bool val)
        {
            foreach (MapBoundCollider boundsCollider in boundsColliders)
            {
                if (boundsCollider != null)
                {
                    boundsCollider.gameObject.SetActive(val);
                }
            }
        }

        public void OnEnterMap(LocalPlayer player)
        {
            inMap = true;
            Evaluate(player);
        }

        public void OnLeaveMap(LocalPlayer player)
        {
            inMap = false;
            Evaluate(player);
        }

        public void OnEnterHazard(LocalPlayer player)
        {
            inHazard = true;
            Evaluate(player);
        }

        public void OnLeaveHazard(LocalPlayer player)
        {
            inHazard = false;
            Evaluate(player);
        }

        public void OnEnterRing(LocalPlayer player)
        {
            inRing = true;
            Evaluate(player);
        }

        public void OnLeaveRing(LocalPlayer player)
        {
            inRing = false;
            Evaluate(player);
        }

        public void OnEnterReturn(LocalPlayer player)
        {
            inReturn = true;
            Evaluate(player);
        }

        public void OnLeaveReturn(LocalPlayer player)
        {
            inReturn = false;
            Evaluate(player);
        }
		
        private void Evaluate(LocalPlayer player)
        {
            PlayerHealth health = player.GetComponent<PlayerHealth>();
            // Dead players get no warnings and no second ring-out.
            if (!health.Alive)
            {
                return;
            }

            UIGameWarningOverlay overlay = player.gameObject.GetComponentInChildren<UIGameWarningOverlay>();

            // Hazard wins over every other zone state.
            if (inHazard)
            {
                if (overlay != null)
                    overlay.FlashHazard();

                RingOut(player);
            }
            else if (inReturn)
            {
                // Out of play zone, door closed
                if (!inMap && inRing)
                {
                    if (overlay != null)
                        overlay.FlashRingIn();
                }
                // Out of play zone, door open
                else if (!inMap && !inRing)
                {
                    if (overlay != null)
                        overlay.FlashRingOut();

                    RingOut(player);
                }
                // Back in play zone
                else if (inMap && inRing)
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
            // An infinite melee hit kills at once through the normal damage path.
            network.Engine.OnMeleeAttackConnect(network.gameObject, float.PositiveInfinity, 0, 0);
        }
	}
}
