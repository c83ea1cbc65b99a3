using System.Collections.Generic;

/// <summary>
/// The result of the last match, kept in the session for the post-game screens. Empty until the
/// match logic names the winning teams.
/// </summary>
public class EndGameData
{
	public List<int> winningTeams = new List<int>();
	/// <summary>
	/// Player numbers (1 to 4) of every member of the winning teams; after a draw, of all of them.
	/// </summary>
	public List<int> winners = new List<int>();
	public string winMessage = "";
}
