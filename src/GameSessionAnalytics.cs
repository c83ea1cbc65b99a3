/// <summary>
/// Sends a summary of the finished or abandoned match to Analytics.
/// </summary>
public static class GameSessionAnalytics
{
	public static void LogSessionAnalytics()
	{
		GameSession session = GameSession.Instance;
		Analytics.Instance.Log("Session", "type=" + session.gameType + " mode=" + session.gameMode + " map=" + session.mapData.displayName +
			" humans=" + session.humanPlayers + " computers=" + session.computerPlayers);
	}

	/// <summary>
	/// completed is false when the match was quit from the pause menu.
	/// </summary>
	public static void LogMatchAnalytics(bool completed)
	{
		GameSession session = GameSession.Instance;
		int seconds = UnityEngine.Mathf.RoundToInt(session.matchEndTime - session.matchStartTime);
		Analytics.Instance.Log("Match", "completed=" + completed + " seconds=" + seconds + " timeLimit=" + session.timeLimit + " winner=" + session.endGame.winMessage);
	}

	/// <summary>
	/// One entry per team in the match: its players, whether each is human, and whether it won.
	/// </summary>
	public static void LogTeamAnalytics()
	{
		GameSession session = GameSession.Instance;
		for (int team = 1; team <= GameSession.MaxPlayers; team++)
		{
			string players = "";
			foreach (int player in session.GetTeamMembers(team))
			{
				players += " player" + player + "=" + (session.IsHuman(player) ? "human" : session.GetComputerLevel(player).ToString());
			}
			if (players != "")
			{
				Analytics.Instance.Log("Team", "team=" + team + players + " won=" + session.endGame.winningTeams.Contains(team));
			}
		}
	}
}
