/*
 * Runs the match clock shown in the UI. Initialize reads the limit from GameSession.
 * StartCountdown waits initialDelay, then starts the game and the ticking. From then on, Update
 * counts down each frame until less than one second remains, and then ends the match exactly once.
 * Untimed matches show the timeInfSprite image instead of digits and never tick.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameTimer : MonoBehaviour
{
    [Header("Timer Values")]
    public float initialDelay;
    
    [Header("User Interface")]
    public Text timeText;
    public Image timeInfSprite;
    public GameObject timeUpPanel;
    public GameObject countdownPanel;

    [HideInInspector]
    public bool isTimed;

    private bool isPlaying;
    private float maxTime;
    private float currentTime;
    public float redThreshold = 10;

    public bool isTimeUp
    {
        // Becomes true once less than one second remains, so the finish fires as soon as the
        // display reaches 00. Untimed matches never report time up.
        get { return isTimed && currentTime < 1; }
    }
    
    public void Initialize()
    {
        isTimed         = GameSession.Instance.isTimed;
        maxTime         = GameSession.Instance.timeLimit;
        currentTime     = maxTime;

        // The display starts at the floored limit, e.g. 90.5 shows 90.
        timeText.text = Mathf.Floor(maxTime).ToString();
        if (!isTimed)
        {
            timeInfSprite.gameObject.SetActive(true);
            timeText.gameObject.SetActive(false);
        }
    }

    public void Stop()
    {
        isPlaying = false;
        GameSession.Instance.matchEndTime = Time.time;
    }

    public void StartCountdown()
    {
        LeanTween.delayedCall(initialDelay, () =>
        {
            GameMain.Instance.StartGame();
            isPlaying = true;
            GameSession.Instance.matchStartTime = Time.time;
        });
    }

    void Update()
    {
        if (isPlaying && isTimed)
        {
            TickMultiplayerLocal();
        }
    }

    void TickMultiplayerLocal()
    {
        if (isTimeUp)
        {
            FinishGame();
            return;
        }

        currentTime -= Time.deltaTime;
        // The time is floored and padded to two digits, e.g. 9.7 seconds shows 09.
        timeText.text = string.Format("{0:00}", Mathf.Floor(currentTime));

        // Once the time is at or below redThreshold (10 by default), the text turns red and stays
        // red.
        if (currentTime <= redThreshold)
        {
            timeText.color = Color.red;
        }
    }

    void FinishGame()
    {
        // Cleared first, so that Update stops ticking and FinishGame runs only once.
        isPlaying = false;
        GameMain.Interface.StartTimeUp();
        GameMain.Logic.FinishGame();
        GameMain.Instance.FinishGameTimeUp();
        GameSession.Instance.matchEndTime = Time.time;
    }
}
