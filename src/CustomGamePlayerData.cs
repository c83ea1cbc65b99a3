/*
 * Holds one player's lobby choices: join and ready flags, team, computer level and mech, plus the
 * Rewired player whose id is mirrored in controlId.
 */
using UnityEngine;
using Rewired;

public class CustomGamePlayerData
{
    public int playerId;
    public int controlId;
    public int teamId;
    public int computerLevel;
    public bool isHuman;
    public bool isReady;
    public bool isJoined;
    public MechProfile mechProfile;
    public Player rewiredPlayer;
    public string controlLayout = "Keyboard";

    public void SetRewiredPlayer(Player player)
    {
        if(player == null)
        {
            // -1 marks a slot that has no Rewired player.
            controlId = -1;
            rewiredPlayer = null;
        }
        else
        {
            controlId = player.id;
            rewiredPlayer = player;
        }
    }

    /// <summary>
    /// Clears the lobby choices but keeps playerId, controlId and controlLayout.
    /// </summary>
    public void Reset()
    {
        teamId = 0;
        computerLevel = 0;
        isHuman = false;
        isReady = false;
        isJoined = false;
        mechProfile = null;
        rewiredPlayer = null;
    }
}
