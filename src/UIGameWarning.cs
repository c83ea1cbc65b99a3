/*
 * Shows stacked warning banners for one player, each sliding in from the right and removed after
 * five seconds. Initialize hooks boost overload and projectile detection, but only finds the
 * player object in split-screen mode. ShowWarning keeps at most one banner of each type on screen
 * at a time, tracked in shownWarningTypes. It stacks each new banner above the last one in the
 * warnings list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIGameWarning : MonoBehaviour
{
    public enum WarningType
    {
        NONE,
        DAMAGE,
        MISSILE,
        OVERLOADED,
        ENEMYLOCK
    }

    public float heightPerWarning = 32f;
    public float warningDuration = 3f;

    public GameObject warningPrefab;

    private List<GameObject> warnings;
    private List<WarningType> shownWarningTypes;

    private PlayerHealth playerHealth;
    private PlayerBoost playerBoost;

    public void Initialize(int playerNumber)
    {
        warnings = new List<GameObject>();
        shownWarningTypes = new List<WarningType>();

        GameObject playerObj = null;
        
        if(GameSession.Instance.mpType == MultiplayerType.MultiplayerSplitScreen)
        {
            playerObj = GameMain.Players.GetPlayerGameObject(playerNumber);
        }

        if(playerObj != null)
        {            
            playerBoost = playerObj.GetComponent<PlayerBoost>();
            playerBoost.OnValueChanged += OnBoostChanged;
            playerObj.GetComponent<PlayerRadar>().OnDetectProjectile += OnDetectProjectile;
        }
    }

    public void ShowWarning(WarningType type)
    {
        // A type already shown is ignored until its banner is removed, so repeated events of one
        // type do not pile up.
        if(shownWarningTypes.Contains(type) == true)
        {
            return;
        }

        GameObject warningObject = SpawnWarning(type);
        warningObject.SetActive(true);

        RectTransform rectTransform = warningObject.GetComponent<RectTransform>();

        Vector2 endPosition;
        Vector2 offsetPosition;
        // Example with heightPerWarning 32: the first banner starts at (500, 0) and slides to (0,
        // 0); if the last banner sits at (0, 32), the next starts at (500, 64) and slides to (0,
        // 64).
        if(warnings.Count == 0)
        {
            offsetPosition = Vector2.zero;
            endPosition = Vector2.zero;
            endPosition.x += 500;
        }
        else
        {
            RectTransform lastRectTransform = warnings[warnings.Count - 1].GetComponent<RectTransform>();

            offsetPosition = lastRectTransform.anchoredPosition;
            offsetPosition.y += heightPerWarning;

            endPosition = lastRectTransform.anchoredPosition;
            endPosition.y += heightPerWarning;
            endPosition.x += 500;
        }

        rectTransform.anchoredPosition = endPosition;
        shownWarningTypes.Add(type);
        LeanTween.move(rectTransform, offsetPosition, 0.2f);
        // The timer frees the type for reuse and drops the banner from the stack before destroying
        // it.
        LeanTween.delayedCall(5f, () =>
        {
            shownWarningTypes.Remove(type);
            warnings.Remove(warningObject);
            Destroy(warningObject);
        });

        warnings.Add(warningObject);
    }

    private GameObject SpawnWarning(WarningType type)
    {
        GameObject warning = Instantiate(warningPrefab);
        // Passing false keeps the prefab's local layout under this transform instead of its world
        // placement.
        warning.transform.SetParent(transform, false);

        // Inactive objects are searched too: a computer player's hidden HUD still gets warnings.
        Text messageText = warning.GetComponentInChildren<Text>(true);
        messageText.text = GetMessage(type);
        return warning;
    }

    #region Warning Types
    /// <summary>
    /// NONE and any unmatched type fall back to the generic text.
    /// </summary>
    private string GetMessage(WarningType type)
    {
        if(type == WarningType.DAMAGE)
        {
            return "DAMAGE";
        }
        else if(type == WarningType.MISSILE)
        {
            return "MISSILE DETECTED";
        }
        else if(type == WarningType.OVERLOADED)
        {
            return "OVERLOAD";
        }
        else if(type == WarningType.ENEMYLOCK)
        {
            return "ENEMY LOCK";
        }
        return "WARNING";
    }

    private void OnBoostChanged(float value)
    {
        // Fires on every boost change during overload, and the type check in ShowWarning keeps it
        // to one banner.
        if(playerBoost.Overloaded == true)
        {
            ShowWarning(WarningType.OVERLOADED);
        }
    }

    private void OnDetectProjectile()
    {
        ShowWarning(WarningType.MISSILE);
    }
    #endregion
}
