using UnityEngine;

public class MapLoader : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        //ignore asteroiden, shipshield and navmarker for certain things
        Physics.IgnoreLayerCollision(9, 9, true);
        Physics.IgnoreLayerCollision(9, 8, true);  
        Physics.IgnoreLayerCollision(24, 8, true);
        Physics.IgnoreLayerCollision(25, 8, true);
        Physics.IgnoreLayerCollision(26, 8, true);
        Physics.IgnoreLayerCollision(27, 8, true);

        // dont let ships collide with each others hull, projectiles from the same team, shields from the same team and the other shipcenters
        Physics.IgnoreLayerCollision(24, 24, true);
        Physics.IgnoreLayerCollision(25, 25, true);
        Physics.IgnoreLayerCollision(26, 26, true);
        Physics.IgnoreLayerCollision(27, 27, true);

        Physics.IgnoreLayerCollision(24, 25, true);
        Physics.IgnoreLayerCollision(24, 26, true);
        Physics.IgnoreLayerCollision(24, 27, true);

        Physics.IgnoreLayerCollision(25, 26, true);
        Physics.IgnoreLayerCollision(25, 27, true);

        Physics.IgnoreLayerCollision(26, 27, true);

        // FriendlyFire
        if (!SaveGame.current.allowFriendlyFire)
        {
            Physics.IgnoreLayerCollision(24, 28, true);
            Physics.IgnoreLayerCollision(25, 29, true);
            Physics.IgnoreLayerCollision(26, 30, true);
            Physics.IgnoreLayerCollision(27, 31, true);
        }

        if (SaveGame.current.isNewGame)
        { // default behaviour: create a new game
            ShipController ship = Instantiate(ShipTypes.current.ship_types[SaveGame.current.command_ship_index].shipPrefab, GameObject.Find("Ships").transform).GetComponent<ShipController>();

            ship.transform.position = Vector3.zero;
            ship.team_membership = ShipController.TEAM.TEAM1;

            ship.gameObject.AddComponent<CommandShipController>();
            Debug.Log("Started new Game with " + ShipTypes.current.ship_types[SaveGame.current.command_ship_index].ShipName);
        }
    }
}
