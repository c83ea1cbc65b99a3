/*
 * Sets up one player from the game session. Start gathers the sibling components, initializes the
 * network engine, then initializes input, loadout, weapons, movement, camera and radar in that
 * order, passing this player's number or mech profile where needed. Split-screen sessions also
 * register the player with GameMain.Players, and story, spectator and attract sessions then apply
 * the per-player advanced multipliers.
 */
using UnityEngine;

public class PlayerNetwork : MonoBehaviour
{
    //
    // variables : public
    //
    [Header("Engine")]
    [SerializeField]
    PlayerNetworkEngine engine;

    [Header("Misc")]
    public GameObject mechObject;
    public UIGameCanvas playerGameCanvas;

    //
    // variables : public - read only
    //
    public PlayerNetworkEngine Engine { get { return engine; } }
    /// <summary>
    /// True when the session gives this player number no computer level.
    /// </summary>
    public bool isHuman { get { return GameSession.Instance.GetComputerLevel(playerNumber) == ComputerLevel.None; } }

    //
    // variables : public - hidden
    //
    [HideInInspector] public int playerNumber = 1;
    [HideInInspector] public int teamNumber = 1;

    //
    // variables : private
    //
    PlayerMovement playerMovement;
    PlayerCamera playerCamera;
    PlayerInput playerInput;
    PlayerLoadout playerLoadout;
    PlayerHealth playerHealth;
    PlayerBoost playerBoost;
    PlayerBodyParts playerBodyParts;
    PlayerWeapon playerWeapon;
    PlayerRadar playerRadar;

    //
    // Unity
    //
    void Start()
    {
        playerMovement = Utility.GetComponent<PlayerMovement>(gameObject);
        playerCamera = Utility.GetComponent<PlayerCamera>(gameObject);
        playerInput = Utility.GetComponent<PlayerInput>(gameObject);
        playerLoadout = Utility.GetComponent<PlayerLoadout>(gameObject);
        playerHealth = Utility.GetComponent<PlayerHealth>(gameObject);
        playerBoost = Utility.GetComponent<PlayerBoost>(gameObject);
        playerBodyParts = Utility.GetComponent<PlayerBodyParts>(gameObject);
        playerWeapon = Utility.GetComponent<PlayerWeapon>(gameObject);
        playerRadar = Utility.GetComponent<PlayerRadar>(gameObject);

        // The engine fetches its component references before the rest of the player is
        // initialized.
        InitializeEngine();
        InitializePlayer();
    }

    //
    // initialization
    //
    void InitializeEngine()
    {
        Engine.Initialize();
    }

    void InitializePlayer()
    {
        if (GameSession.Instance.mpType == MultiplayerType.MultiplayerSplitScreen)
        {
            InitializeMultiplayer();
        }

        // The team number is read from the session, replacing the default of 1.
        teamNumber = GameSession.Instance.GetTeamNumber(playerNumber);
        gameObject.name = "Player" + playerNumber;

        playerInput.Initialize(playerNumber);
        playerLoadout.Initialize(GameSession.Instance.GetMechProfile(playerNumber));
        playerWeapon.Initialize();
        playerMovement.Initialize();
        playerCamera.Initialize();
        playerRadar.Initialize();

        InitializeUI();

        if (GameSession.Instance.gameType == GameType.Story ||
            GameSession.Instance.gameType == GameType.Spectator ||
            GameSession.Instance.gameType == GameType.Attract)
        {
            ApplyAdvancedSetting();
        }
    }

    void InitializeMultiplayer()
    {
        GameMain.Players.RegisterPlayer(gameObject, playerNumber);
    }

    void InitializeUI()
    {
        // Single-player shows only the health display; split-screen also sets up the warning
        // display, which PlayerMovement.SetLockTarget uses to warn a locked player. Other session
        // types set up neither.
        if (GameSession.Instance.mpType == MultiplayerType.SingleplayerSinglemech)
        {
            playerGameCanvas.playerHealthDisplay.Initialize(playerHealth);
        }
        else if (GameSession.Instance.mpType == MultiplayerType.MultiplayerSplitScreen)
        {
            playerGameCanvas.playerHealthDisplay.Initialize(playerHealth);
            playerGameCanvas.warningDisplay.Initialize(playerNumber);
        }
    }

    void ApplyAdvancedSetting()
    {
        var setting = GameSession.Instance.GetAdvancedSetting(playerNumber);

        playerHealth.ApplyBonus(setting.healthMultiplier);
        playerBoost.ApplyBonus(setting.boostMultiplier);
        playerWeapon.ApplyAmmoBonus(setting.ammoMultiplier);

        mechObject.transform.localScale = Vector3.one * setting.scaleMultiplier;

        var cameraVector = playerCamera.playerGameCamera.smoothMouse.transform.localPosition;
        // The camera's z is set, not offset, to -10 times the extra scale: a scale of 1.5 gives -5
        // and a scale of 1 gives 0, pulling the camera back as the mech grows.
        cameraVector.z = -10f * (setting.scaleMultiplier - 1);
        playerCamera.playerGameCamera.smoothMouse.transform.localPosition = cameraVector;
    }
}
