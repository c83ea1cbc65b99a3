/*
 * Scene controller for the custom game lobby. It switches between the game settings page and the
 * player setup page and turns their choices into a started session. StartGame settles teams, mechs
 * and advanced settings, copies each joined player into GameSession, fills in map, music, player
 * counts, mode and time limit, then loads the map scene through the Preloader. A new GameSession
 * is created in Awake, so each visit to this scene starts from a fresh session.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using Rewired;

public class SceneCustomGame : MonoBehaviour
{
    public EventSystem eventSystem;
    public SceneCustomGameConfig panelGameConfig;
    public SceneCustomGamePlayerConfig panelPlayerConfig;
    public GameObject controlsGameConfig;
    public GameObject controlsPlayerconfig;
    public PlayerInputUI playerInput;

    void Awake()
    {
        // The new session exists before any Start runs, so lobby objects reading
        // GameSession.Instance see this lobby's session.
        GameSession.New();
    }

    void Start()
    {
        MenuBGM.Unpause();
        OpenGameConfig();
        // Do the input hack
        playerInput.Initialize(ReInput.players.GetPlayer(1));
    }

    public void OpenGameConfig()
    {
        controlsGameConfig.SetActive(true);
        controlsPlayerconfig.SetActive(false);
        panelGameConfig.gameObject.SetActive(true);
        panelPlayerConfig.gameObject.SetActive(false);
    }

    public void OpenPlayerConfig()
    {
        controlsGameConfig.SetActive(false);
        controlsPlayerconfig.SetActive(true);
        panelGameConfig.gameObject.SetActive(false);
        panelPlayerConfig.gameObject.SetActive(true);
    }

    public void StartGame()
    {
        // These three steps run before the per-player copy, so any changes they make to the player
        // data reach the session.
        panelPlayerConfig.SetAutoTeams();
        panelPlayerConfig.SetRandomMechs();
        panelPlayerConfig.SetAdvancedSettings();
        // Set player session data
        foreach (CustomGamePlayerData player in panelPlayerConfig.playerData)
        {
            if (player.isJoined)
            {
                // Computers get no Rewired player and keep their chosen level; humans get their
                // layout and ComputerLevel.None.
                if(!player.isHuman)
                {
                    GameSession.Instance.SetRewiredPlayer(player.playerId, null);
                    GameSession.Instance.SetComputerLevel(player.playerId, player.computerLevel);
                }
                else
                {
                    GameSession.Instance.SetControlLayout(player.playerId, player.controlLayout);
                    GameSession.Instance.SetComputerLevel(player.playerId, ComputerLevel.None);
                    // Keyboard humans are bound to Rewired's system player instead of the player
                    // assigned in the lobby.
                    if (player.controlLayout == "Keyboard")
                    {
                        GameSession.Instance.SetRewiredPlayer(player.playerId, ReInput.players.GetSystemPlayer());
                    }
                    else
                    {
                        GameSession.Instance.SetRewiredPlayer(player.playerId, player.rewiredPlayer);
                    }
                }
                GameSession.Instance.SetMechProfile(player.playerId, player.mechProfile);
                GameSession.Instance.SetTeamNumber(player.playerId, player.teamId);
            }
        }
        // The RANDOM entry is replaced by a concrete map before it is stored in the session.
        if (panelGameConfig.currentMap.sceneName == "RANDOM")
        {
            panelGameConfig.currentMap = Data.Instance.Maps.GetRandom();
        }
        // Set Session Multiplayer Data
        GameSession.Instance.mapData = panelGameConfig.currentMap;
        GameSession.Instance.humanPlayers = panelPlayerConfig.GetHumanPlayersCount();
        GameSession.Instance.computerPlayers = panelPlayerConfig.GetComputerPlayersCount();
        GameSession.Instance.mpType = MultiplayerType.MultiplayerSplitScreen;
        GameSession.Instance.gameMode = panelGameConfig.currentGameMode;
        // With no track chosen, Random.Range(int, int) excludes its upper bound, so the pick is
        // any index but 0, the RANDOM entry.
        GameSession.Instance.bgm = panelGameConfig.currentBgm != null ? panelGameConfig.currentBgm : panelGameConfig.bgms[Random.Range(1, panelGameConfig.bgms.Length)];

        // Set Custom Game or Spectate Game
        if (GameSession.Instance.humanPlayers == 0)
        {
            GameSession.Instance.gameType = GameType.Spectator;
        }
        else
        {
            GameSession.Instance.gameType = GameType.CustomGame;
        }
        GameSession.Instance.timeLimit = panelGameConfig.currentTimeLimit;
        // The session is marked started before the map scene loads, and the lobby inputs are torn
        // down last.
        GameSession.Instance.SetSessionStarted();
        Preloader.Instance.LoadScene(GameSession.Instance.mapScene);
        MenuBGM.Pause();
        panelPlayerConfig.DestroyInputs();
    }

    public void Cancel()
    {
        // Leaving loads the title scene, and the lobby choices are not written to the session.
        Preloader.Instance.LoadScene("SceneTitle");
    }
}
