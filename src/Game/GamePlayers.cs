/*
 * Spawns the session's players at team spawn points, then keeps a registry of the player objects
 * that register themselves. Each player is stored by id in a dictionary, and a sorted list is
 * rebuilt on every registration; all per-player loops use that list. Team queries match
 * PlayerNetwork.teamNumber and add up PlayerHealth values. The bulk setters switch input,
 * movement, AI, cameras and panels for every registered player at once. Initialize must run before
 * RegisterPlayer or any query, because it creates both collections.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Game
{
public class GamePlayers : MonoBehaviour 
{
	public GameObject spawnPrefab;

	public SpawnPoints spawnPoints;

	public AIVariableReference aiReference;
	
	private Dictionary<int, LocalPlayer> localPlayers;
	/// <summary>
	/// Rebuilt from localPlayers by CacheLocalPlayers; GetAllPlayers returns this same list, so
	/// callers see each rebuild.
	/// </summary>
	private List<LocalPlayer>  sortedPlayers;
	
	public void Initialize()
	{
		localPlayers = new Dictionary<int, LocalPlayer>();
		sortedPlayers = new List<LocalPlayer>();
		spawnPoints.Initialize();
		SpawnPlayers();
	}
	
	public void RegisterPlayer(GameObject playerObject, int playerId=-1)
	{
		// The default id of -1 is a valid key, but a second registration with the same id makes
		// Dictionary.Add throw.
		LocalPlayer player = new LocalPlayer { id = playerId, gameObject = playerObject };
		localPlayers.Add(player.id, player);
		CacheLocalPlayers();
		
		// Needs GameMain.Logic to exist, so it depends on the logic component that GameMain
		// creates in InitializeGameLogic.
		GameMain.Logic.ObservePlayer(player);
		
		PlayerInput input = playerObject.GetComponent<PlayerInput>();
		if (input != null)
		{
			// The lambda captures playerId, which opens the menu for the id given at registration.
			input.onOpenMenu += () =>
			{
				GameMain.Interface.OpenMenu(playerId);
			};
		}
	}
	
	public void InitializeComputerPlayers()
	{
		foreach (LocalPlayer player in sortedPlayers)
		{
			// Players that the session marks as non-human lose their camera viewport and get AI.
			// AddComponent attaches a new BaseAI on every call.
			if (!GameSession.Instance.IsHuman(player.id))
			{
				PlayerCamera cam = player.GetComponent<PlayerCamera>();
				cam.HideCameraViewport();
				
				BaseAI ai = player.gameObject.AddComponent<BaseAI>();
				ai.Initialize(aiReference);
			}
		}
	}
	
	public LocalPlayer GetPlayer(int id)
	{
		// Unknown ids return null rather than throwing.
		return localPlayers.ContainsKey(id) ? localPlayers[id] : null;
	}
	
	public LocalPlayer GetPlayer(GameObject gameObject)
	{
		LocalPlayer p = null;
		// Linear search by object identity; returns null if no registered player owns gameObject.
		foreach (LocalPlayer player in sortedPlayers)
		{
			if (player.gameObject == gameObject)
			{
				p = player;
				break;
			}
		}
		return p;
	}
	
	public GameObject GetPlayerGameObject(int id)
	{
		// The id must be registered, since the null from GetPlayer is not checked.
		return GetPlayer(id).gameObject;
	}

	public List<LocalPlayer> GetAllPlayers()
	{
		return sortedPlayers;
	}
	
	public List<LocalPlayer> GetTeamMembers(int teamNumber)
	{
        List<LocalPlayer> team = new List<LocalPlayer>();
		foreach (LocalPlayer player in sortedPlayers)
		{
			// Players without a PlayerNetwork belong to no team and are skipped.
			PlayerNetwork network = player.GetComponent<PlayerNetwork>();
			if (network != null)
			{
				if (network.teamNumber == teamNumber)
				{
					team.Add(player);
				}
			}
		}
		
		return team;
	}
	
	public int GetTeamMembersCount(int teamNumber)
	{
		return GetTeamMembers(teamNumber).Count;
	}
	
	/// <summary>
	/// Sums maxValue over members that have PlayerHealth. Example: members with 100 and 150 give
	/// 250; a team with no members gives 0.
	/// </summary>
	public float GetTotalHealthTeam(int teamNumber)
	{
		float max = 0;
		List<LocalPlayer> teamMembers = GetTeamMembers(teamNumber);
		foreach (LocalPlayer player in teamMembers)
		{
			PlayerHealth health = player.GetComponent<PlayerHealth>();
			if (health != null)
			{
				max += health.maxValue;
			}
		}
		return max;
	}

	public float GetCurrentHealthTeam(int teamNumber)
	{
		float value = 0;
		List<LocalPlayer> teamMembers = GetTeamMembers(teamNumber);
		foreach (LocalPlayer player in teamMembers)
		{
			PlayerHealth health = player.GetComponent<PlayerHealth>();
			if (health != null)
			{
				value += health.Current;
			}
		}
		return value;
	}

	public List<LocalPlayer> GetLivingTeamMembers(int teamNumber)
	{
		List<LocalPlayer> members = new List<LocalPlayer>();
		
		List<LocalPlayer> teamMembers = GetTeamMembers(teamNumber);
		
		foreach (LocalPlayer player in teamMembers)
		{
			PlayerHealth health = player.GetComponent<PlayerHealth>();
			// Members without PlayerHealth count as not living.
			if (health != null && health.Alive)
			{
				members.Add(player);
			}
		}
		
		return members;
	}
	
	public int GetLivingTeamMembersCount(int teamNumber)
	{
		return GetLivingTeamMembers(teamNumber).Count;
	}
	
	public void SetComputerEnabled(bool val)
	{
		foreach (LocalPlayer player in sortedPlayers)
		{
			BaseAI ai = player.gameObject.GetComponent<BaseAI>();
			if (ai != null)
			{
				ai.enabled = val;
			}
		}
	}
	
	public void SetControlsEnabled(bool val)
	{
		foreach (LocalPlayer player in sortedPlayers)
		{
			// Every player needs PlayerInput and PlayerMovement here, because neither result is
			// checked.
			PlayerInput input = Utility.GetComponent<PlayerInput>(player.gameObject);
			input.SetEnabled(val);
			
			PlayerMovement mover = Utility.GetComponent<PlayerMovement>(player.gameObject);
			mover.enabled = val;
		}
	}
	
	public void SetCamerasEnabled(bool val)
	{
		foreach (LocalPlayer player in sortedPlayers)
		{
			PlayerCamera camera = player.gameObject.GetComponent<PlayerCamera>();
			if (camera != null)
			{
				camera.SetActive(val);
			}
		}
	}
	
	public void SetLosePanelEnabled(bool val)
	{
		foreach (LocalPlayer player in sortedPlayers)
		{
			UIGamePlayerStats stats = player.gameObject.GetComponentInChildren<UIGamePlayerStats>();
			if (stats != null)
			{
				stats.losePanel.SetActive(val);
			}
		}
	}

    public void ForceStopWeapons()
    {
        foreach (LocalPlayer player in sortedPlayers)
        {
            PlayerWeapon weapon = player.gameObject.GetComponent<PlayerWeapon>();
            weapon.ForceStopWeapons();
        }
    }

	public void LockOn()
	{
		foreach (LocalPlayer player in sortedPlayers)
		{
			PlayerCamera cam = player.gameObject.GetComponent<PlayerCamera>();
			PlayerMovement movement = player.gameObject.GetComponent<PlayerMovement>();
			// Each player's movement takes its own camera's current lock-on target.
			movement.SetLockTarget(cam.GetLockOnTarget());
		}
	}
	
	private void SpawnPlayers()
	{
		// Player numbers run from 1 to MaxPlayers, so slot 0 is never spawned.
		for (int i=0; i < GameSession.MaxPlayers; i++)
		{
			SpawnPlayer(i+1);
		}
	}
	
	private void SpawnPlayer(int playerNumber)
	{
		// Slots with no mech profile in the session are left empty.
		if (GameSession.Instance.GetMechProfile(playerNumber) == null)
		{
			return;
		}
		
		int teamNumber = GameSession.Instance.GetTeamNumber(playerNumber);
		Transform spawnLocation = spawnPoints.GetFreeSlot(teamNumber);
		
		// The spawned object only gets its player number here; it reaches the registry only when
		// RegisterPlayer is called for it.
		GameObject go = Instantiate(spawnPrefab, spawnLocation.position, spawnLocation.rotation);
		PlayerNetwork playerNetwork = go.GetComponent<PlayerNetwork>();
		playerNetwork.playerNumber = playerNumber;
	}
	
	private void CacheLocalPlayers()
	{
		sortedPlayers.Clear();
		
		foreach (int key in localPlayers.Keys)
		{
			sortedPlayers.Add(localPlayers[key]);
		}
		
		// Orders players with LocalPlayer's own default comparison, whatever order the dictionary
		// keys come in.
		sortedPlayers.Sort();
	}
}
}
