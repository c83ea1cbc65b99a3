/*
 * Coordinates one match scene. It holds the single GameMain and exposes its players, timer,
 * interface, map bounds, spectator and logic through static properties that read from Instance.
 * The state moves from Overview (Start) to PreGame (StartCountdown, called when the overview ends)
 * and to InGame (StartGame), switching between InGame and Paused through the menu. FinishGame,
 * FinishGameTimeUp and QuitGame each enter PostGame once, log analytics and load the next scene.
 * Time.timeScale is shared state that pause, slow motion and quit all write.
 */
using UnityEngine;
using System.Collections;
using Game;

public class GameMain : MonoBehaviour 
{
	public static GameMain Instance;

	[SerializeField]
	private GamePlayers _players;
	
	[SerializeField]
	private GameTimer _timer;
	
	[SerializeField]
	private GameInterface _interface;

	[SerializeField]
	private GameMapBounds _mapBounds;

    [SerializeField]
    private GameSpectator _spectator;

    public AudioSource bgmSource;

	private GameLogic _logic;
	private GameState _state;
	
	/// <summary>
	/// These accessors dereference Instance, so they work only after Awake has set it.
	/// </summary>
	public static GamePlayers Players
	{
		get
		{
			return Instance._players;
		}
	}
	
	public static GameTimer Timer
	{
		get
		{
			return Instance._timer;
		}
	}
	
	public static GameInterface Interface
	{
		get
		{
			return Instance._interface;
		}
	}
	
	public static GameMapBounds MapBounds
	{
		get
		{
			return Instance._mapBounds;
		}
	}

    public static GameSpectator Spectator
    {
        get
        {
            return Instance._spectator;
        }
    }

    public static GameLogic Logic
	{
		get
		{
			return Instance._logic; 
		}
	}

    public static GameState State
	{
		get
		{
			return Instance._state;
		}
	}
	
	private void Awake()
	{
		if (Instance == null)
		{
			Instance = this;
		}
		else
		{
			// A second GameMain destroys its whole object, which keeps the first one as Instance.
			DestroyImmediate(gameObject);
		}
	}
	
	private void Start()
	{
		_state = GameState.Overview;

        // Without a session track, the source keeps whatever clip it already has.
        if (GameSession.Instance.bgm != null)
        {
            bgmSource.clip = GameSession.Instance.bgm;
        }

        bgmSource.Play();
		
		_players.Initialize();
		_interface.Initialize();
		_timer.Initialize();

		InitializeGameLogic();
        
		// Controls, cameras and AI stay off through the overview; StartCountdown turns the cameras
		// on and StartGame turns the rest on.
		_players.SetControlsEnabled(false);
        _players.SetCamerasEnabled(false);
        _players.SetComputerEnabled(false);
        _interface.StartOverview();
		    
        Physics.gravity = GameSession.Instance.mapData.gravity;
	}
	
	private void InitializeGameLogic()
	{
		GameMode mode = GameSession.Instance.gameMode;
		// Only Elimination creates a logic component; any other mode leaves _logic null.
		if (mode == GameMode.Elimination)
		{
			_logic = gameObject.AddComponent<GameLogicElimination>();
		}

		if (_logic != null)
		{
			_logic.Initialize();
		}
	}

	public void StartCountdown()
	{
		_state = GameState.PreGame;
		_players.SetCamerasEnabled(true);
		_timer.StartCountdown();

		if (Settings.AutoLockOnStart)
		{
			_players.LockOn();	
		}

        // If spectator mode, link up spectator cams to players
        if (GameSession.Instance.gameType == GameType.Spectator)
        {
            _spectator.Initialize();
            // Each player's transform becomes a spectator camera target before the camera runs.
            var players = _players.GetAllPlayers();
            foreach(var player in players)
            {
                _spectator.spectatorCamera.AddTarget(player.gameObject.transform);
            }
            _spectator.spectatorCamera.Run();
        }
    }
	
	public void StartGame()
	{
		_state = GameState.InGame;
		// AI components are added before SetComputerEnabled(true), so the new BaseAI instances are
		// enabled too.
		_players.InitializeComputerPlayers();
    	_players.SetControlsEnabled(true);
        _players.SetComputerEnabled(true);
		_interface.OnStartGame();
        CursorControl.Activate(false);
	}
	
	public void RematchGame()
	{
		// Pausing sets timeScale to 0 and disables input before the map scene reloads.
		PauseGame();
        GameSession.Instance.ResetWinner();
        Preloader.Instance.LoadScene(GameSession.Instance.mapScene);
	}
	
	public void PauseGame()
	{
		_state = GameState.Paused;
        Time.timeScale = 0;
        _players.SetControlsEnabled(false);
        CursorControl.Activate();
	}
	
	public void UnpauseGame()
	{
		// A quit match stays over: the menu closing on the way out does not resume it.
		if (_state != GameState.PostGame)
		{
			_state = GameState.InGame;
		}
		Time.timeScale = 1;
		// Controls come back after 0.1 s so the button that closed the menu is not read as game
		// input, and only to a match still running then.
		LeanTween.delayedCall(0.1f, ()=>
		{
			if (_state == GameState.InGame)
			{
				_players.SetControlsEnabled(true);
			}
		});

		CursorControl.Activate(false);
	}

    public void FinishGame()
    {
        // Repeat calls return here, for example when later player losses trigger another finish.
        if (_state == GameState.PostGame)
        {
            return;
        }

        _state = GameState.PostGame;
    	_timer.Stop();
        _players.SetComputerEnabled(false);
        _players.SetControlsEnabled(false);

        // Logging analytics
        GameSessionAnalytics.LogSessionAnalytics();
        // The finish paths pass true and QuitGame passes false.
        GameSessionAnalytics.LogMatchAnalytics(true);
        GameSessionAnalytics.LogTeamAnalytics();

        StartCoroutine(PlaySlowMo());
        // The match panel appears at 2.5 s and the post-game scene loads at 4.5 s.
        LeanTween.delayedCall(2.5f, _interface.FinishGame);
        LeanTween.delayedCall(4.5f, LoadPostGameScene);
    }

    public void FinishGameTimeUp()
    {
        if (_state == GameState.PostGame)
        {
            return;
        }

        _state = GameState.PostGame;
        _timer.Stop();
        _players.SetComputerEnabled(false);
        _players.SetControlsEnabled(false);

        // Logging analytics
        GameSessionAnalytics.LogSessionAnalytics();
        GameSessionAnalytics.LogMatchAnalytics(true);
        GameSessionAnalytics.LogTeamAnalytics();

        // The time-up path has no slow motion and no match panel and loads the next scene after
        // 0.8 s.
        LeanTween.delayedCall(0.8f, LoadPostGameScene);
    }
    
    public void QuitGame()
    {
        if (_state == GameState.PostGame)
        {
            return;
        }

        // This must come before CloseMenu and UnpauseGame; set after them, the state would return
        // to InGame and the delayed callback would re-enable controls.
        _state = GameState.PostGame;
        _interface.CloseMenu();
        // Disabling the interface stops its Update from reading skip input.
        _interface.enabled = false;
        // Resets timeScale to 1, so the loaded scene does not start frozen if the quit came from
        // the pause menu.
        UnpauseGame();
    	_timer.Stop();
        _players.SetControlsEnabled(false);
        _players.SetComputerEnabled(false);
        _spectator.SetEnabled(false);
        _spectator.RemoveListeners();

        // Logging analytics
        GameSessionAnalytics.LogSessionAnalytics();
        GameSessionAnalytics.LogMatchAnalytics(false);
        GameSessionAnalytics.LogTeamAnalytics();

        // Go back to arcade, garage or custom game scene
        if (GameSession.Instance.gameType == GameType.Arcade)
        {
            Preloader.Instance.LoadScene("SceneArcade");
        }
        else if (GameSession.Instance.gameType == GameType.TestRun)
        {
            Preloader.Instance.LoadScene("SceneGarage");
        }
        else
        {
            Preloader.Instance.LoadScene("SceneCustomGame");
        }
    }

    private IEnumerator PlaySlowMo()
    {
        // fixedDeltaTime is scaled by the same factor: 0.02 × 0.25 = 0.005 game seconds, which
        // keeps physics at 50 steps per real second during slow motion.
        Time.timeScale = .25f;
        Time.fixedDeltaTime = .005f;
        // Waits in real time, so the slow motion lasts 1.5 real seconds whatever the timeScale.
        yield return new WaitForSecondsRealtime(1.5f);

        Time.timeScale = 1.0f;
        Time.fixedDeltaTime = 0.02f;
    }

    private void LoadPostGameScene()
    {
        if (GameSession.Instance.gameType == GameType.Arcade)
        {
            // Arcade loads the post-game scene named by the map; every other game type shares
            // ScenePostGame.
            Preloader.Instance.LoadScene(GameSession.Instance.mapPostGameScene);
        }
        else
        {
            Preloader.Instance.LoadScene("ScenePostGame");
        }
    }

    public enum GameState
	{
		/// <summary>
		/// Only Overview is set explicitly to 0; the following states take 1 to 4 in the order
		/// listed.
		/// </summary>
		Overview = 0,
		PreGame,
        InGame,
        Paused,
        PostGame
	}
}
