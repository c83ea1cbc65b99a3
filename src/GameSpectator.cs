/*
 * Sets up a spectator view. Initialize spawns the camera prefab, shows the spectator panel and
 * binds input from Rewired player id 1 to camera actions. Each input handler simply forwards to
 * the SpectatorCamera, with numbered target and camera keys mapped to zero-based indices.
 * Initialize has to run before any input arrives, because the handlers use spectatorCamera
 * directly. RemoveListeners and SetEnabled do nothing until the input has been set up.
 */
using Rewired;
using UnityEngine;

public class GameSpectator : MonoBehaviour
{
    #region Attributes
    public GameObject cameraPrefab;
    public GameObject spectatorPanel;

    [HideInInspector]
    public SpectatorCamera spectatorCamera;

    protected PlayerInputSpectator playerInput;
    #endregion

    public void Initialize()
    {
        GameObject cam = Instantiate(cameraPrefab);
        spectatorCamera = cam.GetComponent<SpectatorCamera>();
        spectatorPanel.SetActive(true);

        InitializeInput();
    }

    public void RemoveListeners()
    {
        if (playerInput != null)
        {
            playerInput.RemoveListeners();
        }
    }

    public void SetEnabled(bool val)
    {
        if (playerInput != null)
        {
            playerInput.SetEnabled(val);
        }
    }

    private void InitializeInput()
    {
        // The PlayerInputSpectator is looked up on the spawned camera object, not on this
        // component's object.
        playerInput = spectatorCamera.gameObject.GetComponent<PlayerInputSpectator>();
        // Binds spectator input to the Rewired player with id 1.
        playerInput.Initialize(ReInput.players.GetPlayer(1));

        playerInput.onSwitchTargetUp    += this.OnSwitchTargetUp;
        playerInput.onSwitchTargetDown  += this.OnSwitchTargetDown;
        playerInput.onSwitchTarget1     += this.OnSwitchTarget1;
        playerInput.onSwitchTarget2     += this.OnSwitchTarget2;
        playerInput.onSwitchTarget3     += this.OnSwitchTarget3;
        playerInput.onSwitchTarget4     += this.OnSwitchTarget4;

        playerInput.onSwitchCameraUp    += this.OnSwitchCameraUp;
        playerInput.onSwitchCameraDown  += this.OnSwitchCameraDown;
        playerInput.onSwitchCamera1     += this.OnSwitchCamera1;
        playerInput.onSwitchCamera2     += this.OnSwitchCamera2;
        playerInput.onSwitchCamera3     += this.OnSwitchCamera3;

        playerInput.onHideUI            += this.OnHideUI;
        playerInput.onPauseGame         += this.OnPauseGame;
    }

    #region Spectator Input Methods
    private void OnSwitchTargetUp()
    {
        spectatorCamera.SwitchTargetUp();
    }

    private void OnSwitchTargetDown()
    {
        spectatorCamera.SwitchTargetDown();
    }

    private void OnSwitchTarget1()
    {
        // Target key 1 selects index 0, and keys 2 to 4 select indices 1 to 3.
        spectatorCamera.SwitchTarget(0);
    }

    private void OnSwitchTarget2()
    {
        spectatorCamera.SwitchTarget(1);
    }

    private void OnSwitchTarget3()
    {
        spectatorCamera.SwitchTarget(2);
    }

    private void OnSwitchTarget4()
    {
        spectatorCamera.SwitchTarget(3);
    }

    private void OnSwitchCameraUp()
    {
        spectatorCamera.SwitchCameraUp();
    }

    private void OnSwitchCameraDown()
    {
        spectatorCamera.SwitchCameraDown();
    }

    private void OnSwitchCamera1()
    {
        // Camera key 1 selects index 0, and keys 2 and 3 select indices 1 and 2.
        spectatorCamera.SwitchCamera(0);
    }

    private void OnSwitchCamera2()
    {
        spectatorCamera.SwitchCamera(1);
    }

    private void OnSwitchCamera3()
    {
        spectatorCamera.SwitchCamera(2);
    }

    private void OnHideUI()
    {
        // Toggles the panel: it is hidden if currently active and shown otherwise.
        spectatorPanel.SetActive(!spectatorPanel.activeSelf);
    }

    private void OnPauseGame()
    {
        // Opens the menu for the Rewired player id that drives the spectator input.
        GameMain.Interface.OpenMenu(playerInput.rewiredPlayer.id);
    }
    #endregion

}
