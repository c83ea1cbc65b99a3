using UnityEngine;
using System.Collections.Generic;
using Rewired;

/// <summary>
/// One run up an arcade ladder, or a single garage test run. Each match is set up in the
/// GameSession as player 1, the human with the chosen mech on team 1, against player 2, the
/// match's enemy preset as a computer of the chosen level on team 2.
/// </summary>
public class GameArcadeSession
{
	/// <summary>
	/// Seconds per arcade match; garage test runs are untimed.
	/// </summary>
	public const float MatchTimeLimit = 90f;

	public static GameArcadeSession Instance;

	public ArcadeLadder ladder;
	public ComputerLevel computerLevel;
	public MechProfile playerMechProfile;
	/// <summary>
	/// The current match, counting from 1.
	/// </summary>
	public int matchNumber;

	private List<MechProfilePreset> ladderMechs;
	private List<MapData> ladderMaps;

	public bool isLastMatch
	{
		get { return matchNumber >= ladderMechs.Count; }
	}

	/// <summary>
	/// Whether player 1's team won the last match outright; a draw is not a win. Read from the
	/// session, so it is false again once the winner is reset.
	/// </summary>
	public bool isWinner
	{
		get
		{
			EndGameData endGame = GameSession.Instance.endGame;
			return endGame.winningTeams.Count == 1 && endGame.winners.Contains(1);
		}
	}

	public static void New(ArcadeLadder ladder, ComputerLevel computerLevel)
	{
		Instance = new GameArcadeSession();
		Instance.ladder = ladder;
		Instance.computerLevel = computerLevel;
	}

	/// <summary>
	/// Draws the ladder's enemies and maps and sets up the first match; the caller loads the
	/// versus screen.
	/// </summary>
	public void StartLadder(MechProfile mechProfile)
	{
		playerMechProfile = mechProfile;
		ladderMechs = ladder.GenerateLadderMechs();
		ladderMaps = ladder.GenerateLadderMaps();
		StartSession(GameType.Arcade);
	}

	/// <summary>
	/// The garage mech against a random preset on a random map, loaded at once.
	/// </summary>
	public static void StartTestRun(MechProfile mechProfile, ComputerLevel computerLevel)
	{
		Instance = new GameArcadeSession();
		Instance.computerLevel = computerLevel;
		Instance.playerMechProfile = mechProfile;
		Instance.ladderMechs = new List<MechProfilePreset> { Data.Instance.MechPresets.GetRandom() };
		Instance.ladderMaps = new List<MapData> { Data.Instance.Maps.GetRandom() };
		Instance.StartSession(GameType.TestRun);
		Preloader.Instance.LoadScene(GameSession.Instance.mapScene);
	}

	/// <summary>
	/// Moves on to the following match of the ladder; the caller loads the versus screen.
	/// </summary>
	public void NextMatch()
	{
		matchNumber++;
		SetupMatch();
	}

	public MechProfilePreset GetMatchEnemy()
	{
		return ladderMechs[matchNumber - 1];
	}

	void StartSession(GameType type)
	{
		matchNumber = 1;
		GameSession.New();
		GameSession session = GameSession.Instance;

		// The human plays with the device last used in the menus: a gamepad as Rewired player 1
		// with the layout chosen in the options, otherwise keyboard and mouse.
		session.SetComputerLevel(1, ComputerLevel.None);
		if (ReInput.controllers.GetLastActiveControllerType() == ControllerType.Joystick)
		{
			session.SetRewiredPlayer(1, ReInput.players.GetPlayer(1));
			session.SetControlLayout(1, Settings.GamepadControlName);
		}
		else
		{
			session.SetRewiredPlayer(1, ReInput.players.GetSystemPlayer());
			session.SetControlLayout(1, "Keyboard");
		}
		session.SetMechProfile(1, playerMechProfile);
		session.SetTeamNumber(1, 1);

		session.SetComputerLevel(2, computerLevel);
		session.SetRewiredPlayer(2, null);
		session.SetTeamNumber(2, 2);

		session.humanPlayers = 1;
		session.computerPlayers = 1;
		// Split screen is the mode in which players register with the match, even for one human.
		session.mpType = MultiplayerType.MultiplayerSplitScreen;
		session.gameMode = GameMode.Elimination;
		session.gameType = type;
		session.timeLimit = type == GameType.Arcade ? MatchTimeLimit : 0f;
		SetupMatch();
		session.SetSessionStarted();
	}

	void SetupMatch()
	{
		GameSession.Instance.SetMechProfile(2, GetMatchEnemy().ToMechProfile());
		GameSession.Instance.mapData = ladderMaps[matchNumber - 1];
	}
}
