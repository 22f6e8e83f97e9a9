/*
 * Flies a shot toward its target each frame and removes it when its lifetime ends or on its first
 * touch with anything, damaging a ShipController it hits on the owner's behalf. SetReference must
 * come before the first Update, which reads ship_ref every frame.
 */
using UnityEngine;

public class Projectile : MonoBehaviour
{
    public float speed = 20f;

    private Transform target;
    private ShipComponentDefinition ship_ref;
    private ShipController owner;
    private float age;

    public void setTarget(Transform target)
    {
        this.target = target;
    }

    public void SetReference(ShipComponentDefinition ship_ref)
    {
        this.ship_ref = ship_ref;
    }

    public void setOwner(ShipController owner)
    {
        this.owner = owner;
    }

    void Update()
    {
        // fly towards the target, straight on once it is gone
        if (target != null)
            transform.rotation = Quaternion.LookRotation(target.position - transform.position);
        // With speedMultiplier 1 at a 0.02 step, a shot moves 20 × 0.02 = 0.4 units a frame.
        transform.position += transform.rotation * Vector3.forward * (speed * ship_ref.speedMultiplier * Time.deltaTime);

        age += Time.deltaTime;
        if (age > ship_ref.lifetime)
            Destroy(gameObject);
    }

    void OnCollisionEnter(Collision collision)
    {
        ShipController ship = collision.gameObject.GetComponent<ShipController>();
        if (ship != null)
            ship.DoDamage(owner, ship_ref.damage_against_hull, ship_ref.damage_against_shields, ship_ref.ignoreShields);
        Destroy(gameObject);
    }
}
