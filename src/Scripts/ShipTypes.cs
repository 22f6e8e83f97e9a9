/*
 * Data for each ship type, plus a behaviour that publishes its list through the static current
 * when it wakes and finds a type's definition.
 */
using UnityEngine;

[System.Serializable]
public class ShipTypeDefinition
{
    public enum Type
    {
        HUNTER,
        FRIGATE,
        CRUISER,
        CARRIER,
    }

    public string ShipName = string.Empty;
    public Type type;

    public Sprite unitIcon;
    public GameObject shipPrefab;
}

public class ShipTypes : MonoBehaviour
{
    [SerializeField]
    public ShipTypeDefinition[] ship_types;

    public static ShipTypes current;

    void Awake()
    {
        current = this;
    }

    public ShipTypeDefinition getDefintionFromType(ShipTypeDefinition.Type type)
    {
        foreach (ShipTypeDefinition def in ship_types)
        {
            if (def.type == type)
            {
                return def;
            }
        }
        // Gives null for a type with no entry, such as CARRIER in the list GameScene builds.
        return null;
    }
}
