/*
 * Runs one ship part. At start it looks up its definition by type. Then, while it has a target, it
 * fires each time its timer passes the definition's reload delay. Each shot spends the parent
 * ship's energy and spawns a projectile under the scene's Bullets object on a layer derived from
 * the team. The projectile is given the target, definition and owner. If there is no projectile
 * prefab or too little energy, the target is dropped and firing stops until Attack is called
 * again.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShipComponent : MonoBehaviour
{
    [HideInInspector]
    public ShipComponentDefinition ship_ref;
    
    public float time;
    private Transform target;

    [SerializeField]
    public ShipComponentDefinition.ComponentType type;

    private ShipController shipController;
    
    public float max_health = 100f;
    public float current_health = 100f;

    void Start()
    {
        // ship_ref is null when no definition matches type; Update and Shoot read it without a
        // check.
        ship_ref = ShipComponents.current.GetDefinitionOfComponent(type);
        // calculate fireraste and set initial reload time
        time = ship_ref.reload_delay - Random.Range(0, 1);
        
        // The parent object must carry the ShipController whose energy, audio source and team
        // Shoot uses.
        shipController = transform.parent.GetComponent<ShipController>();
    }

    void Update()
    {
        
        if (target != null)
        {
            time += Time.deltaTime;
            // The timer resets after each shot, so with reload_delay 2 a locked target is fired on
            // about every 2 seconds.
            if (time > ship_ref.reload_delay)
            {
                time = 0f;
                Shoot();
            }
        }
    }

    public void Attack(Transform target)
    {
        this.target = target;
    }

    private void Shoot()
    {
        if(ship_ref.weapon_projectile != null && shipController.energy >= ship_ref.energy_usage)
        {
            // play sound
            if(ship_ref.weapon_sound != null)
                shipController.audioSource.PlayOneShot(ship_ref.weapon_sound);

            // reduce ship's energy
            shipController.energy -= ship_ref.energy_usage;

            // look dude towards the target
            Vector3 look_target = target.position - transform.position;

            // create/instantiate a new Gameobject fo the phaser/rocket/plasma/watnot
            Projectile projectile = Instantiate(ship_ref.weapon_projectile, transform.position, Quaternion.LookRotation(look_target), GameObject.Find("Bullets").transform).GetComponent<Projectile>();

            // ignore collisions
            Physics.IgnoreCollision(projectile.GetComponent<BoxCollider>(), transform.parent.GetComponent<BoxCollider>());
            // set the layer of the projectile to the team!
            projectile.gameObject.layer = ShipController.getLayer(shipController.team_membership) - 4 ;

            // set target and reference to theshipcomponentdefinition
            projectile.setTarget(target);
            projectile.SetReference(ship_ref);
            projectile.setOwner(shipController);
        }
        else
        {
            target = null;
        }
    }
}
