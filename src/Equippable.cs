using UnityEngine;

// inherited by any item that can be placed in a mech and viewed in the shop
public class Equippable : ScriptableObject
{
    [Header("Displayed Information")]
    public int id; // used for comparing items in inventory
    public string displayName;
    [Multiline]
    public string flavorText;

    public Sprite displyIconBig;
    public Sprite displyIconSmall;

    public GameObject equippablePrefab;

    /// <summary>
    /// Items with the same id count as equal even when they are different assets; GetHashCode is
    /// not overridden, so hashed collections may not match them.
    /// </summary>
    public override bool Equals(object other)
    {
        Equippable item = other as Equippable;
        if (item == null)
            return false;

        return (this.id == item.id);
    }
}

[CreateAssetMenu(menuName="Archangel/Data/Body Part")]
public class EquippableBody : Equippable
{
    [Header("Body Values")]
    public BodyEquipType equipType;
    public float baseHealth;
    public float baseSpeed;
    public float baseStrength;
}
