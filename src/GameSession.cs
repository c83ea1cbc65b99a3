using UnityEngine;
using System.Collections.Generic;
using Rewired;

/// <summary>
/// The settings of the match being set up or played: who plays (players 1 to 4), on which map, in
/// which mode, and the result. Menus fill it with New and the setters before loading the map, and
/// it survives scene loads until the next New.
/// </summary>
public class GameSession
{
	public const int MaxPlayers = 4;

	public static GameSession Instance;

	/// <summary>
	/// True once the current session has been started, so its players and their controls are
	/// final.
	/// </summary>
	public static bool Started
	{
		get { return Instance != null && Instance.started; }
	}

	public MapData mapData;
	public GameMode gameMode;
	public GameType gameType;
	public MultiplayerType mpType;
	public SplitScreenType splitScreenType;
	public AudioClip bgm;
	public bool attractMode;
	/// <summary>
	/// Match length in seconds; 0 or less means untimed.
	/// </summary>
	public float timeLimit;
	public int humanPlayers;
	public int computerPlayers;
	public float matchStartTime;
	public float matchEndTime;
	public EndGameData endGame = new EndGameData();

	private bool started;
	private CustomGamePlayerData[] players = new CustomGamePlayerData[MaxPlayers];
	private AdvancedSetting[] advancedSettings = new AdvancedSetting[MaxPlayers];

	public string mapScene { get { return mapData.sceneName; } }
	public string mapPostGameScene { get { return mapData.postGameSceneName; } }
	public int totalPlayers { get { return humanPlayers + computerPlayers; } }
	public bool isTimed { get { return timeLimit > 0; } }

	/// <summary>
	/// Replaces the session with an empty one: no players, not started.
	/// </summary>
	public static void New()
	{
		Instance = new GameSession();
	}

	GameSession()
	{
		for (int i = 0; i < MaxPlayers; i++)
		{
			players[i] = NewPlayer(i + 1);
			advancedSettings[i] = new AdvancedSetting();
		}
	}

	static CustomGamePlayerData NewPlayer(int playerNumber)
	{
		CustomGamePlayerData player = new CustomGamePlayerData();
		player.playerId = playerNumber;
		player.controlLayout = "None";
		return player;
	}

	/// <summary>
	/// Numbers outside 1 to 4 (a pause menu may pass 0 or a Rewired id) get a blank player that
	/// is not kept.
	/// </summary>
	CustomGamePlayerData GetPlayer(int playerNumber)
	{
		if (playerNumber >= 1 && playerNumber <= MaxPlayers)
		{
			return players[playerNumber - 1];
		}
		return NewPlayer(playerNumber);
	}

	public void SetSessionStarted()
	{
		started = true;
	}

	/// <summary>
	/// A player with a mech takes part in the match; null leaves the slot empty.
	/// </summary>
	public void SetMechProfile(int playerNumber, MechProfile mechProfile)
	{
		GetPlayer(playerNumber).mechProfile = mechProfile;
		GetPlayer(playerNumber).isJoined = mechProfile != null;
	}

	public MechProfile GetMechProfile(int playerNumber)
	{
		return GetPlayer(playerNumber).mechProfile;
	}

	public void SetTeamNumber(int playerNumber, int teamNumber)
	{
		GetPlayer(playerNumber).teamId = teamNumber;
	}

	public int GetTeamNumber(int playerNumber)
	{
		return GetPlayer(playerNumber).teamId;
	}

	/// <summary>
	/// Player numbers of the players in the match on this team, in order.
	/// </summary>
	public List<int> GetTeamMembers(int teamNumber)
	{
		List<int> members = new List<int>();
		foreach (CustomGamePlayerData player in players)
		{
			if (player.isJoined && player.teamId == teamNumber)
			{
				members.Add(player.playerId);
			}
		}
		return members;
	}

	/// <summary>
	/// The 0-based menu difficulty; -1 (ComputerLevel.None) makes the player human.
	/// </summary>
	public void SetComputerLevel(int playerNumber, int computerLevel)
	{
		SetComputerLevel(playerNumber, (ComputerLevel)computerLevel);
	}

	public void SetComputerLevel(int playerNumber, ComputerLevel computerLevel)
	{
		GetPlayer(playerNumber).computerLevel = (int)computerLevel;
		GetPlayer(playerNumber).isHuman = computerLevel == ComputerLevel.None;
	}

	public ComputerLevel GetComputerLevel(int playerNumber)
	{
		return (ComputerLevel)GetPlayer(playerNumber).computerLevel;
	}

	public bool IsHuman(int playerNumber)
	{
		return GetPlayer(playerNumber).isHuman;
	}

	/// <summary>
	/// Null for a computer player, which no device drives.
	/// </summary>
	public void SetRewiredPlayer(int playerNumber, Player rewiredPlayer)
	{
		GetPlayer(playerNumber).SetRewiredPlayer(rewiredPlayer);
	}

	public Player GetRewiredPlayer(int playerNumber)
	{
		return GetPlayer(playerNumber).rewiredPlayer;
	}

	/// <summary>
	/// "Keyboard", "GamepadA", "GamepadB" or "GamepadC"; players without one read "None".
	/// </summary>
	public void SetControlLayout(int playerNumber, string controlLayout)
	{
		GetPlayer(playerNumber).controlLayout = controlLayout;
	}

	public string GetControlLayout(int playerNumber)
	{
		return GetPlayer(playerNumber).controlLayout;
	}

	public AdvancedSetting GetAdvancedSetting(int playerNumber)
	{
		return advancedSettings[playerNumber - 1];
	}

	/// <summary>
	/// Records the winning teams and their members. One team wins outright; several teams share a
	/// draw.
	/// </summary>
	public void SetTeamWinner(List<int> teams)
	{
		endGame = new EndGameData();
		endGame.winningTeams.AddRange(teams);
		foreach (int team in teams)
		{
			endGame.winners.AddRange(GetTeamMembers(team));
		}
		endGame.winners.Sort();

		if (teams.Count != 1)
		{
			endGame.winMessage = "DRAW";
		}
		else if (endGame.winners.Count == 1)
		{
			endGame.winMessage = "PLAYER " + endGame.winners[0] + " WINS";
		}
		else
		{
			endGame.winMessage = "TEAM " + teams[0] + " WINS";
		}
	}

	/// <summary>
	/// Clears the result before a rematch or the next match.
	/// </summary>
	public void ResetWinner()
	{
		endGame = new EndGameData();
	}
}
