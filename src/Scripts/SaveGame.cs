/*
 * Holds new-game settings in one persistent instance. The first SaveGame to wake becomes current
 * and survives scene loads; any later one destroys itself.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SaveGame : MonoBehaviour
{
    public static SaveGame current;
    public int command_ship_index;
    public string fleet_name = "Continuity One";
    public string command_ship_name = "DevOne";
    public bool isNewGame = true;
    public bool allowFriendlyFire = true;

    void Awake()
    {
        if (current != null)
        {
            Destroy(gameObject);
            return;
        }
        current = this;
        DontDestroyOnLoad(gameObject);        // spread to other scenes
    }
}
