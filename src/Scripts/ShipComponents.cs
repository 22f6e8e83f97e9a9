/*
 * Defines the per-type stats for ship parts and a scene-wide registry that looks them up.
 * ShipComponentDefinition is a serializable record of health, energy cost, reload delay, damage
 * factors, icon, projectile prefab and sound. ShipComponents holds an array of these definitions
 * and exposes itself through the static current field set in Awake.
 */
using UnityEngine;

[System.Serializable]
public class ShipComponentDefinition
{
    
    public enum ComponentType
    {
        THRUSTERS,
        PLASMA_TURRET,
        LASER_TURRET,
        MISSLE_TURRET,
        MISSLE_DEFENSE,
        HANGAR,
        REACTOR,
        COMMAND_BRIDGE,
        SCANNER,
        SHIELD_GENERATOR,
    }

    public string name = string.Empty;
    public ComponentType type;

    public float max_health = 100f;
    public float energy_usage = 1f;
    public float reload_delay = 2f;
    public float speedMultiplier = 1f;
    public float lifetime = 5f;
    public float damage_against_shields = 1f;
    public float damage_against_hull = 1f;

    public Sprite img;
    public GameObject weapon_projectile;
    public AudioClip weapon_sound;
    public bool ignoreShields; // does the projectile ignore shields?
}

public class ShipComponents : MonoBehaviour
{
    [SerializeField]
    public ShipComponentDefinition[] shipComponents;

    public static ShipComponents current;

    void Awake()
    {
        current = this;
    }

    public ShipComponentDefinition GetDefinitionOfComponent(ShipComponentDefinition.ComponentType type)
    {
        // Scans the definitions in array order and returns the first one whose type matches, so a
        // duplicated type hides later entries; null means no match.
        foreach(ShipComponentDefinition def in shipComponents)
        {
            if (def.type == type)
            {
                return def;
            }
        }
        return null;
    }

    public Sprite GetImageOfComponent(ShipComponentDefinition.ComponentType type)
    {
        // Uses the same first-match order as GetDefinitionOfComponent.
        foreach (ShipComponentDefinition def in shipComponents)
        {
            if (def.type == type)
            {
                return def.img;
            }
        }
        return null;
    }

}
