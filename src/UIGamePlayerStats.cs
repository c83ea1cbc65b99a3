/*
 * Drives a player's HUD gauges from events on their mech: health, boost and stability fills, plus
 * the current enemy's health. Initialize looks the player object up only in split-screen mode and
 * subscribes to its health, boost and poise changes. In other modes nothing is hooked and only the
 * boost gauge is reset. SetTarget swaps which enemy's health feeds the enemy bar, and the handlers
 * read each component's current percent rather than the event argument.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class UIGamePlayerStats : MonoBehaviour
{
    [Header("Health Display")]
    public Image displayHealth;
    public Image enemyDisplayHealth;

    [Header("Stability Display")]
    public Image displayStability;

    [Header("Boost Display")]
    public CanvasGroup boostGauge;
    public Image displayBoost;
    public float boostFadeDelay = 0.2f;
    public float boostFadeDuration = 0.1f;

    [Header("Overlays")]
    public float losePanelDelay = 5f;
    public float losePanelDuration = 2f;
    public string loseAnimation;
    public string loseAnimationSplitscreen;
    public GameObject losePanel;
    public Animation losePanelAnimation;

    [Header("Colors")]
    public Color colorBoostDefault;
    public Color colorBoostOverload;

    private PlayerHealth enemyHealth;
    private PlayerHealth playerHealth;
    private PlayerBoost playerBoost;
    private PlayerPoise playerPoise;

    public void Initialize(int playerNumber)
    {
		GameObject playerObj = null;
        
		if(GameSession.Instance.mpType == MultiplayerType.MultiplayerSplitScreen)
		{
			playerObj = GameMain.Players.GetPlayerGameObject(playerNumber);
		}
		
        if(playerObj != null)
        {
            playerHealth = playerObj.GetComponent<PlayerHealth>();
            playerHealth.OnValueChanged += OnHealthChanged;

            playerBoost = playerObj.GetComponent<PlayerBoost>();
            playerBoost.OnValueChanged += OnBoostChanged;

            playerPoise = playerObj.GetComponent<PlayerPoise>();
            playerPoise.OnValueChanged += OnStabilityChanged;
        }

		boostGauge.alpha = 0;
        displayBoost.color = colorBoostDefault;
    }

    public void SetTarget(GameObject targetObject)
    {
        if(targetObject != null)
        {
            PlayerHealth health = targetObject.GetComponent<PlayerHealth>();
            if(health != null)
            {
                enemyHealth = health;
                enemyHealth.OnValueChanged += OnEnemyHealthChanged;
                // Fills the enemy bar at once from the new target's current health; the argument
                // is ignored.
                OnEnemyHealthChanged(0);
            }
        }
        else
        {
            // Null detaches the old enemy so its later health changes no longer move the bar.
            if(enemyHealth != null)
            {
                enemyHealth.OnValueChanged -= OnEnemyHealthChanged;
                enemyHealth = null;
            }
        }
    }

    void OnHealthChanged(float value)
    {
        // The health bar eases from its present fill to the new percent over 0.1 seconds instead
        // of jumping.
        Action<float> action = (float v) => displayHealth.fillAmount = v;
        LeanTween.value(displayHealth.fillAmount, playerHealth.CurrentPercent, 0.1f).setOnUpdate(action);

        if(playerHealth.Depleted == true)
        {
            // The panel check makes the lose animation start once, however many further health
            // events arrive after depletion.
            if(!losePanel.activeSelf)
            {
                losePanel.SetActive(true);
                
                if(GameSession.Instance.mpType == MultiplayerType.MultiplayerSplitScreen && GameSession.Instance.humanPlayers > 1)
                {
                    losePanelAnimation.Play(loseAnimationSplitscreen);
                }
                else
                {
                    losePanelAnimation.Play(loseAnimation);
                }
            }
        }
    }

    void OnEnemyHealthChanged(float value)
    {
        if(enemyHealth != null)
        {
            enemyDisplayHealth.fillAmount = enemyHealth.CurrentPercent;
        }
    }

    void OnBoostChanged(float value)
    {
        // The gauge stays fully visible while overloaded or below full, and fades out once full;
        // with the defaults it starts fading 0.2 seconds after filling and is gone 0.1 seconds
        // later.
        if(playerBoost.Overloaded == true || playerBoost.CurrentPercent < 1)
        {
            // Cancelling any pending fade keeps a gauge that drops below full again from fading
            // out.
            LeanTween.cancel(boostGauge.gameObject);
            boostGauge.alpha = 1;
        }
        else
        {
            LeanTween.alphaCanvas(boostGauge, 0, boostFadeDuration).setDelay(boostFadeDelay);
        }

        // During overload the bar shows the overload percent in the overload colour instead of the
        // boost level.
        if(playerBoost.Overloaded == true)
        {
            displayBoost.color = colorBoostOverload;
            displayBoost.fillAmount = playerBoost.OverloadPercent;
        }
        else
        {
            displayBoost.color = colorBoostDefault;
            displayBoost.fillAmount = playerBoost.CurrentPercent;
        }
    }

    private void OnStabilityChanged(float value)
    {
        displayStability.fillAmount = playerPoise.CurrentPercent;
    }
}
