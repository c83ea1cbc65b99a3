/*
 * Drives the match HUD panels and the pause menu. StartOverview plays the overview camera; when it
 * ends, the timer and countdown panels appear and GameMain.StartCountdown runs. OpenMenu pauses a
 * running match and shows a pause popup whose hide event leads back to CloseMenu, which undoes the
 * pause. Update lets Escape or any player's Start button skip the overview.
 */
using UnityEngine;
using UnityEngine.UI;
using Game;

public class GameInterface : MonoBehaviour 
{
	[Header("Display Panels")]
	public GameObject rootCanvas;
	public GameObject countdownPanel;
	public GameObject timerPanel;
	public GameObject timeUpPanel;
	public GameObject matchPanel;

	[Header("Prefabs")]
	public GameObject pausePrefab;

	[Header("Overview Camera")]
	public OverviewCamera overviewCamera;

	public void Initialize()
	{
		HideAllPanel();
	}

	public void StartOverview()
	{
		overviewCamera.Animate();
		// The handler removes itself on first call, so each StartOverview gets one callback.
		overviewCamera.onOverviewFinished += OnOverviewFinished;
	}

	public void StartTimeUp()
	{
		HideAllPanel();
		timeUpPanel.SetActive(true);	
	}

	public void FinishGame()
	{
		GameMain.Players.SetLosePanelEnabled(false);
		matchPanel.SetActive(true);
		// Shows the active GameLogic's endGameMessage; GameMain schedules this 2.5 s after the
		// match ends.
		matchPanel.GetComponentInChildren<Text>().text = GameMain.Logic.endGameMessage;
	}

	public void OnStartGame()
	{
		countdownPanel.SetActive(false);
	}

	private void OnOverviewFinished()
	{
		overviewCamera.onOverviewFinished -= OnOverviewFinished;
		timerPanel.SetActive(true);
		countdownPanel.SetActive(true);

		// This should call timer.start when done
		GameMain.Instance.StartCountdown();
	}

	public void HideAllPanel()
	{
		countdownPanel.SetActive(false);
		matchPanel.SetActive(false);
		timeUpPanel.SetActive(false);
		timerPanel.SetActive(false);
	}
	
	public void OpenMenu(int playerNumber)
	{
		// Only a running match can be paused, so calls during the countdown, the overview or an
		// existing pause do nothing.
		if(GameMain.State == GameMain.GameState.InGame)
		{
			GameMain.Instance.PauseGame();
			timerPanel.SetActive(false);
				
			// Instantiate pause menu
			GameObject pausePopup = Instantiate(pausePrefab);
			pausePopup.SetActive(true);
			// Detaches the popup from any parent so it sits at the scene root.
			pausePopup.transform.SetParent(null);
			
			// Set player number to navigate menu
			UIPausePopup pause = pausePopup.GetComponent<UIPausePopup>();
			pause.onHide += CloseMenu;
			pause.SetPlayerNumber(playerNumber);
			pause.Show();

			// Force stop weapons
			GameMain.Players.ForceStopWeapons();
			GameMain.Spectator.SetEnabled(false);
		}
	}
	
	public void CloseMenu()
	{
		timerPanel.SetActive(true);
		GameMain.Spectator.SetEnabled(true);
		GameMain.Instance.UnpauseGame();
	}
	
	public void CloseMenu(UIPausePopup popup)
	{
		CloseMenu();
		Destroy(popup.gameObject);
	}

	void Update()
	{
		// The keyboard and all four Start buttons skip the overview only during the Overview
		// state.
		if (GameMain.State == GameMain.GameState.Overview)
		{
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				overviewCamera.SkipOverview();
			}
				
			if (Input.GetButtonDown("Start1"))
			{
				overviewCamera.SkipOverview();
			}
			if (Input.GetButtonDown("Start2"))
			{
				overviewCamera.SkipOverview();
			}
			if (Input.GetButtonDown("Start3"))
			{
				overviewCamera.SkipOverview();
			}
			if (Input.GetButtonDown("Start4"))
			{
				overviewCamera.SkipOverview();
			}
		}
	}
	
	void OnApplicationFocus(bool hasFocus) 
	{
		// Losing window focus during play opens the pause menu with player number 0.
		if (!hasFocus && GameMain.State == GameMain.GameState.InGame)
		{
			OpenMenu(0);
		}
	}
}
