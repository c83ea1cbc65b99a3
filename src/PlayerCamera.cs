/*
 * Sets up one player's view camera and HUD, and picks lock-on targets from what that camera sees.
 * Initialize must run before the other methods, because it caches the sibling network, input,
 * weapon and movement components they use. GetVisibleTargets builds the list of living enemy
 * players in view. GetLockOnTarget takes the one nearest the screen centre, and the two
 * input-driven handlers move the movement component's lock sideways across the screen.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerCamera : MonoBehaviour
{
    /// <summary>
    /// Used only for the frustum test in GetVisibleTargets and zeroed by HideCameraViewport; screen
    /// positions come from playerGameCamera.mainCamera instead.
    /// </summary>
    public Camera localCamera;
    public UIGameCamera playerGameCamera;
    public UIGameCanvas playerGameCanvas;

    private PlayerNetwork playerNetwork = null;
    private PlayerInput playerInput = null;
    private PlayerWeapon playerWeapon = null;
    private PlayerMovement playerMovement = null;

    public void Initialize()
    {
        playerNetwork = Utility.GetComponent<PlayerNetwork>(gameObject);
        playerInput = Utility.GetComponent<PlayerInput>(gameObject);
        playerWeapon = Utility.GetComponent<PlayerWeapon>(gameObject);
        playerMovement = Utility.GetComponent<PlayerMovement>(gameObject);

        var playerNumber = playerNetwork.playerNumber;

        playerGameCamera.smoothMouse.Initialize(playerGameCamera.smoothMouse.transform, playerInput);
        playerGameCamera.Initialize(transform);
        playerGameCanvas.statsDisplay.Initialize(playerNumber);
        playerGameCanvas.reticuleDisplay.Initialize();
        playerGameCanvas.hitPanelDisplay.Initialize(playerNumber);
        playerGameCanvas.weaponsDisplay.Initialize(playerWeapon);

        // Each event runs the handler of the opposite name: the PrevTarget event runs
        // OnNextTarget, which moves left on screen, and the NextTarget event runs OnPrevTarget,
        // which moves right.
        playerInput.onPrevTarget += OnNextTarget;
        playerInput.onNextTarget += OnPrevTarget;

        // Camera and HUD start hidden and stay hidden until something calls SetActive(true).
        SetActive(false);

        if (!GameSession.Instance.IsHuman(playerNetwork.playerNumber))
        {
            HideCameraViewport();
        }
    }

    public void SetActive(bool active)
    {
        playerGameCamera.gameObject.SetActive(active);
        playerGameCanvas.gameObject.SetActive(active);
    }

    public void HideCameraViewport()
    {
        // A zero-size Rect gives the camera no screen area, so nothing is drawn while the camera
        // stays enabled.
        localCamera.rect = new Rect(0.0f, 0.0f, 0.0f, 0.0f);
        playerGameCamera.mainCamera.rect = new Rect(0.0f, 0.0f, 0.0f, 0.0f);
    }

    /// <summary>
    /// Returns the collider transforms of other players that pass every check; the list is empty
    /// when localCamera is null.
    /// </summary>
    List<Transform> GetVisibleTargets()
    {
        var targetList = new List<Transform>();

        // NOTE this may be null at startup/shutdown
        if (localCamera != null)
        {
            var localCameraPlanes = GeometryUtility.CalculateFrustumPlanes(localCamera);
            var playerList = GameMain.Players.GetAllPlayers();

            foreach (var player in playerList)
            {
                if (player.gameObject == gameObject)
                {
                    continue;
                }

                var playerCollider = player.GetComponent<Collider>();
                // Players without a Collider are skipped; the test uses the collider's world
                // bounds, so a partly visible player passes.
                if (playerCollider != null && GeometryUtility.TestPlanesAABB(localCameraPlanes, playerCollider.bounds))
                {
                    var viewport = playerGameCamera.mainCamera.WorldToViewportPoint(player.gameObject.transform.position);
                    // A viewport x outside 0..1 means the player's pivot is past the left or right
                    // edge, even when part of its bounds is in the frustum.
                    if (viewport.x > 1.0f || viewport.x < 0.0f)
                    {
                        continue;
                    }

                    var playerHealth = Utility.GetComponent<PlayerHealth>(player.gameObject);
                    var targetNetwork = Utility.GetComponent<PlayerNetwork>(player.gameObject);
                    if (!playerHealth.Depleted && targetNetwork.teamNumber != playerNetwork.teamNumber)
                    {
                        targetList.Add(playerCollider.transform);
                    }
                }
            }
        }

        return targetList;
    }

    /// <summary>
    /// Returns the visible target whose screen point is nearest the screen centre, or null when
    /// none is visible. On 1920x1080 the centre is (960, 540), so a target at (1000, 540), 40 px
    /// away, beats one at (700, 600), about 267 px away.
    /// </summary>
    public Transform GetLockOnTarget()
    {
        Transform chosenTarget = null;

        List<Transform> visibleTargets = GetVisibleTargets();

        var closest = float.PositiveInfinity;
        foreach (var target in visibleTargets)
        {
            var targetCenter = (Vector2)playerGameCamera.mainCamera.WorldToScreenPoint(target.position);
            var playerCenter = new Vector2(Screen.width / 2.0f, Screen.height / 2.0f);

            var distance = Vector2.Distance(playerCenter, targetCenter);
            if (distance < closest)
            {
                chosenTarget = target;
                closest = distance;
            }
        }

        return chosenTarget;
    }

    /// <summary>
    /// Only acts while locked on. It takes the first visible target in list order whose screen x is
    /// less than the current target's, which is not necessarily the nearest one. If no target is to
    /// the left, the lock stays as it is.
    /// </summary>
    void OnNextTarget()
    {
        if (!playerMovement.isLockedOn)
        {
            return;
        }

        var visibleTargets = GetVisibleTargets();
        var currentTargetPosition = playerMovement.GetLockTarget().position;

        // The lock target is converted to screen space so its x can be compared with the
        // candidates' screen x.
        currentTargetPosition = playerGameCamera.mainCamera.WorldToScreenPoint(currentTargetPosition);
        foreach (var target in visibleTargets)
        {
            if (playerMovement.GetLockTarget() != target)
            {
                var position = (Vector2)playerGameCamera.mainCamera.WorldToScreenPoint(target.position);
                if (position.x < currentTargetPosition.x)
                {
                    playerMovement.SetLockTarget(target);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Mirror of OnNextTarget: it switches to the first target in list order whose screen x is
    /// greater than the current one's.
    /// </summary>
    void OnPrevTarget()
    {
        if (!playerMovement.isLockedOn)
        {
            return;
        }

        var visibleTargets = GetVisibleTargets();
        var currentTargetPosition = playerMovement.GetLockTarget().position;

        currentTargetPosition = playerGameCamera.mainCamera.WorldToScreenPoint(currentTargetPosition);
        foreach (var target in visibleTargets)
        {
            if (playerMovement.GetLockTarget() != target)
            {
                var position = (Vector2)playerGameCamera.mainCamera.WorldToScreenPoint(target.position);
                if (position.x > currentTargetPosition.x)
                {
                    playerMovement.SetLockTarget(target);
                    break;
                }
            }
        }
    }
}
