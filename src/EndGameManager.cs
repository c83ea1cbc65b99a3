/*
 * Shows the win, lose or draw panel together with the button panel, and writes the result line
 * into that panel's text.
 */
using UnityEngine;
using UnityEngine.UI;

public class EndGameManager : MonoBehaviour
{
    public GameObject winPanel, losePanel, drawPanel, buttonPanel;
    public Text endGameMessage;

    public string winMessage, loseMessage, drawMessage;

    
    public void ActivateWin(string playerNumber)
    {
        winPanel.SetActive(true);
        buttonPanel.SetActive(true);
        // The text is looked up afresh each call as the second child of the panel's first child,
        // replacing whatever endGameMessage held.
        endGameMessage = winPanel.transform.GetChild(0).GetChild(1).GetComponent<Text>();
        // With "Player 1" and a winMessage of "Wins!", the line reads "Player 1 Wins!".
        endGameMessage.text = playerNumber + " " + winMessage;
    }

    public void ActivateLose(string playerNumber)
    {
        losePanel.SetActive(true);
        buttonPanel.SetActive(true);
        endGameMessage = losePanel.transform.GetChild(0).GetChild(1).GetComponent<Text>();
        endGameMessage.text = playerNumber + " " + loseMessage;
    }

    public void ActivateDraw()
    {
        drawPanel.SetActive(true);
        buttonPanel.SetActive(true);
        endGameMessage = drawPanel.transform.GetChild(0).GetChild(1).GetComponent<Text>();
        endGameMessage.text = drawMessage;
    }
}
