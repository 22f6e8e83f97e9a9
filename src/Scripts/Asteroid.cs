using UnityEngine;

public class Asteroid : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        GetComponent<Rigidbody>().AddRelativeTorque(new Vector3(300, 300, 300));
    }
    void OnCollisionEnter(Collision collision)
    {
        // Shoot via terrain 
        try
        {
            ShipController ship = collision.gameObject.GetComponent<ShipController>();
            ship.DoDamage(null, Mathf.RoundToInt(Random.Range(50, 250)), 0f, true);
        }
        catch { }
        Destroy(gameObject);
    }
}
