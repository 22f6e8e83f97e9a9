/*
 * Holds a ship's team, type and health, shield and energy. It moves the ship in a straight line to
 * a target, passes attack orders to its child ShipComponents, and applies damage, telling
 * GUIController.current to refresh the bar and to forget the ship when it dies. Awake gathers the
 * child components, so they must exist before the ship wakes.
 */
using UnityEngine;

public class ShipController : MonoBehaviour
{
    public enum TEAM
    {
        TEAM1,
        TEAM2,
        TEAM3,
        TEAM4,
    }

    public TEAM team_membership;
    public ShipTypeDefinition.Type ship_type;

    public float health = 1000f;
    public float max_health = 1000f;
    public float shield = 500f;
    public float max_shield = 500f;
    public float energy = 100f;
    public float max_energy = 100f;
    public float speed = 10f;
    public float healthBarOffset = 2f;
    public bool hasShields;
    public bool isHunter;
    public bool isSelected;

    [HideInInspector]
    public AudioSource audioSource;
    [HideInInspector]
    public ShipComponent[] components;

    private Vector3 target;
    private bool moving;

    // ships of a team are on layers 28-31, their projectiles on 24-27
    public static int getLayer(TEAM team)
    {
        return 28 + (int)team;
    }

    void Awake()
    {
        audioSource = GetComponent<AudioSource>();
        components = GetComponentsInChildren<ShipComponent>();
    }

    void Start()
    {
        // Set in Start, so the team must be assigned before the first frame; TEAM2 gives layer 29.
        gameObject.layer = getLayer(team_membership);
    }

    void Update()
    {
        if (moving)
        {
            transform.position = Vector3.MoveTowards(transform.position, target, speed * Time.deltaTime);
            // MoveTowards returns the target exactly once it is within one step, so the distance
            // reaches 0 and movement stops. At speed 10 and a 0.02 step, a 40-unit trip takes 200
            // frames.
            moving = Vector3.Distance(transform.position, target) > 0f;
        }
    }

    public void setSelected(bool selected)
    {
        isSelected = selected;
    }

    public void setTargetVector(Vector3 target)
    {
        this.target = target;
        moving = true;
    }

    public void AttackTarget(Transform target)
    {
        foreach (ShipComponent component in components)
        {
            component.Attack(target);
        }
    }

    public void DoDamage(ShipController attacker, float hull_damage, float shield_damage, bool ignoreShields)
    {
        // A hit goes wholly to the shield or wholly to the hull, and damage beyond the shield is
        // lost. With shield 50, a 100/100 hit leaves shield 0 and health unchanged; the next hit
        // takes 100 from the hull.
        if (hasShields && shield > 0f && !ignoreShields)
        {
            shield -= shield_damage;
            if (shield < 0f) shield = 0f;
        }
        else
        {
            health -= hull_damage;
        }
        GUIController.current.updateHealthBarIfVisible(this);

        if (health <= 0f)
        {
            if (isSelected)
                GUIController.current.removeShipFromSelection(this);
            GUIController.current.removeShipDisplayIfIsShipController(this);
            Destroy(gameObject);
        }
    }
}
