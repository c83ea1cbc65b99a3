/*
 * Draws a top-down radar of registered objects around a player. Static methods clone each icon
 * into a list shared by every Radar. Each frame, the radar whose root is the registered player's
 * transform places every icon at an offset from its own position, set by the owner's flat distance
 * and bearing relative to the player's facing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RadarObject
{
    public Image icon { get; set; }
    public GameObject owner { get; set; }
}


public class Radar : MonoBehaviour
{
    /// <summary>
    /// Shared by every Radar instance; entries stay until RemoveRadarObject takes their owner out.
    /// </summary>
    public static List<RadarObject> radObjects = new List<RadarObject>();
    public static Transform playerPos;

    public float mapScale = 0.3f;

    public static void RegisterPlayer(GameObject o, Image i)
    {
        playerPos = o.transform;
        // The player's own icon is registered too, and it lands at the radar centre because its
        // distance is zero.
        RegisterRadarObject(o, i);
    }

    public static void RegisterRadarObject(GameObject o, Image i)
    {
        Image img = Instantiate(i);
        RadarObject radarObject = new RadarObject { owner = o, icon = img };
        radarObject.icon.transform.localScale = Vector3.one;
        radObjects.Add(radarObject);
    }

    public static void RemoveRadarObject(GameObject o)
    {
        List<RadarObject> newRadarObjects = new List<RadarObject>();
        for (int i = 0; i < radObjects.Count; i++)
        {
            if (radObjects[i].owner == o)
            {
                // The whole cloned icon goes; one already gone with the HUD it sat on is skipped.
                if (radObjects[i].icon != null)
                {
                    Destroy(radObjects[i].icon.gameObject);
                }
            }
            else
            {
                newRadarObjects.Add(radObjects[i]);
            }
        }
        // The shared list is refilled in place rather than replaced, so every holder of radObjects
        // sees the remaining entries.
        radObjects.RemoveRange(0, radObjects.Count);
        radObjects.AddRange(newRadarObjects);
    }

    private void DrawRadarDots()
    {
        int divisor = 500;
        foreach (RadarObject ro in radObjects)
        {
            ro.icon.transform.SetAsFirstSibling();
            ro.icon.transform.SetParent(transform);
            ro.icon.transform.position = transform.position;
            ro.icon.transform.localScale = Vector3.one;

            Vector3 radarPos = (ro.owner.transform.position - playerPos.position);
            Vector3 PrPos = new Vector3(playerPos.position.x, 0, playerPos.position.z);
            Vector3 EnPos = new Vector3(ro.owner.transform.position.x, 0, ro.owner.transform.position.z);


            radarPos.y = 0;
            float dist = Vector3.Distance(PrPos, EnPos) * mapScale;    // Relative distance
            // The bearing is measured from +z, and subtracting 270 and the player's yaw turns it
            // into the player's frame. With the player facing +z, an object straight ahead gives
            // -270°, so x = 0 and z = dist. One straight to the right gives -180°, so x = dist and
            // z = 0.
            float delY = Mathf.Atan2(radarPos.x, radarPos.z) * Mathf.Rad2Deg - 270 - playerPos.eulerAngles.y; //Relative direction
            radarPos.x = (dist * Mathf.Cos(delY * Mathf.Deg2Rad)) * -1;
            radarPos.z = dist * Mathf.Sin(delY * Mathf.Deg2Rad);

            RectTransform rt = this.GetComponent<RectTransform>();
            // Offsets are divided by 500 and added to the radar's world position: an object 100
            // units ahead at mapScale 0.3 sits (30 + pivot.y)/500 above the centre.
            ro.icon.transform.position = new Vector3((radarPos.x + rt.pivot.x) / divisor, (radarPos.z + rt.pivot.y) / divisor, 0) + transform.position;
        }
    }

    private void DrawAltitude(RadarObject ro, bool up)
    {
        ro.icon.transform.FindChild("up").gameObject.SetActive(up);
    }


    void Update()
    {
        // No human to centre on (a spectated match), or a HUD not of that human: nothing to draw,
        // so the centre's own radar keeps the icons.
        if (playerPos == null || transform.root != playerPos)
        {
            return;
        }

        DrawRadarDots();
    }
}
