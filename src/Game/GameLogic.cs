/*
 * Base for match-rule components; its hooks are empty or return null or false, so a subclass
 * supplies the winner and finish rules. ObservePlayer routes a player's health depletion to
 * OnPlayerLost. FinishGame calls FindWinners first and then applies the shared end-of-match
 * effects.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Game
{
	public class GameLogic : MonoBehaviour 
	{
		protected bool _gameOver;

        public string endGameMessage = "MATCH";

        public bool gameOver
        {
            get
            {
                return _gameOver;
            }
            protected set
            {
                _gameOver = value;
            }
        }
		
		public virtual void Initialize()
		{

		}
		
		public virtual void ObservePlayer(LocalPlayer player)
		{
			PlayerHealth health = player.GetComponent<PlayerHealth>();
			// Players without PlayerHealth are never subscribed, so their defeat never reaches
			// OnPlayerLost.
			if (health != null)
			{
				health.OnValueDepleted += OnPlayerLost;
			}
		}

		public virtual void FinishGame()
		{
			FindWinners();

            List<LocalPlayer> players = GameMain.Players.GetAllPlayers();
            foreach (LocalPlayer player in players)
            {
                // Every listed player needs a PlayerHealth here, because this result is not
                // null-checked.
                PlayerHealth health = player.GetComponent<PlayerHealth>();
                if (health.Alive)
                {
                    PlayerPhysics physics = player.GetComponent<PlayerPhysics>();
                    physics.ForceGravityOff();
                }
            }

            // Runs after winners are recorded, which turns the map-bound collider objects off for
            // the rest of the match.
            GameMain.MapBounds.SetEnabled(false);
		}

		public virtual void FindWinners()
		{

		}
		
		public virtual List<int> GetWinningTeams()
		{
			// The base returns null, not an empty list, so callers must allow for null.
			return null;
		}
		
		public virtual List<int> GetLivingTeams()
		{
			return null;
		}

		protected virtual bool IsGameFinished()
		{
			return false;
		}
		
		protected virtual void OnPlayerLost(PlayerHealth player)
		{

		}
	}
}
