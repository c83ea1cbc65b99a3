using System.Collections.Generic;

namespace Game
{
	/// <summary>
	/// Last team standing wins, or best health share when time runs out.
	/// </summary>
	public class GameLogicElimination : GameLogic
	{
		public override void FindWinners()
		{
			GameSession.Instance.SetTeamWinner(GetWinningTeams());
		}
		
		// Which teams have the highest health at time of game finish
		// If more than one team then no winner
		public override List<int> GetWinningTeams()
		{
			// Uses health percentage so teams of different size compare fairly; example: 150 of
			// 200 gives 0.75, beating 80 of 100 at 0.8? No: 0.8 wins.
			float max = float.MinValue;
			List<int> winningTeams = new List<int>();
			// Teams are numbered 1 to 4; empty teams are skipped.
			for (int team = 1; team <= GameSession.MaxPlayers; team ++)
			{
				int membersCount = GameMain.Players.GetTeamMembersCount(team);
				if (membersCount > 0)
				{
					float maxHealthTeam = GameMain.Players.GetTotalHealthTeam(team);
					float healthTeam = GameMain.Players.GetCurrentHealthTeam(team);
					// A team whose total max health is 0 yields NaN and never wins.
					float healthPercent = healthTeam/maxHealthTeam;
					if (healthPercent > max)
					{
						winningTeams.Clear();
						winningTeams.Add(team);
						max = healthPercent;
					}
					else if (healthPercent == max)
					{
						winningTeams.Add(team);
					}
				}
			}
			
			return winningTeams;
		}
		
		// Which teams still have players alive
		public override List<int> GetLivingTeams()
		{
			List<int> living = new List<int>();
			for (int team = 1; team <= GameSession.MaxPlayers; team ++)
			{
				int membersCount = GameMain.Players.GetLivingTeamMembersCount(team);
				if (membersCount > 0)
				{
					living.Add(team);
				}
			}
			return living;
		}
		
		protected override bool IsGameFinished()
		{
			// Finish game if time is up or if only one team is living
			if (GameMain.Timer.isTimeUp || GetLivingTeams().Count == 1)
			{
				gameOver = true;
				return true;
			}
			
			return false;
		}
		
		protected override void OnPlayerLost(PlayerHealth player)
		{
			// Checked on every depletion.
			bool finish = IsGameFinished();
			if (finish)
			{
				FinishGame();
				GameMain.Instance.FinishGame();
			}
		}
	}
}
