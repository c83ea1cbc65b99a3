/*
 * Turns a ladder asset into two lists, enemy mechs and maps, with one entry per match index. These
 * lists are built by separate calls but share the same order. Each match uses its set asset unless
 * its random flag is on or the asset is missing. In that case the entry is drawn from the shared
 * pools in Data.Instance.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu(menuName="Archangel/Arcade Ladder")]
public class ArcadeLadder : ScriptableObject
{
    public ArcadeLadderMatch[] matches;

    public int Count { get { return matches.Length; } }
    
    public List<MechProfilePreset> GenerateLadderMechs()
    {
        List<MechProfilePreset> mechList = new List<MechProfilePreset>();
        for (int i = 0; i < this.Count; i++)
        {
            // A null match, or one with no enemyMech, takes the random branch even when randomMech
            // is false.
            if (matches[i] != null &&
                matches[i].enemyMech != null &&
                matches[i].randomMech == false)
            {
                mechList.Add(matches[i].enemyMech);
            }
            else // random mech
            {
                MechProfilePreset mechPreset = Data.Instance.MechPresets.GetRandom();

                // Redraws until the pick is not already in the list, so a random mech never
                // repeats any earlier entry, whether that entry was set or random.
                while(mechList.Contains(mechPreset))
                {
                    mechPreset = Data.Instance.MechPresets.GetRandom();
                }

                mechList.Add(mechPreset);
            }
        }

        return mechList;
    }

    public List<MapData> GenerateLadderMaps()
    {
        List<MapData> mapList = new List<MapData>();
        for (int i = 0; i < this.Count; i++)
        {
            // A null match or missing map also falls through to a random map.
            if (matches[i] != null &&
                matches[i].map != null &&
                matches[i].randomMap == false)
            {
                mapList.Add(matches[i].map);
            }
            else // random map
            {
                // Unlike mechs, random maps are not checked against earlier entries, so the same
                // map can come up more than once.
                MapData map = Data.Instance.Maps.GetRandom();

                mapList.Add(map);
            }
        }

        return mapList;
    }
}

[System.Serializable]
public class ArcadeLadderMatch
{
    [Header("Mech Settings")]
    [Tooltip("Choose a random enemy for this match.")]
    public bool randomMech = false;
    [Tooltip("Select an enemy for this match. Ignored if randomMech is enabled.")]
    public MechProfilePreset enemyMech;

    [Header("Map Settings")]
    [Tooltip("Choose a random map for this match.")]
    public bool randomMap = false;
    [Tooltip("Select a map for this match. Ignored if randomMap is enabled.")]
    public MapData map;
}
