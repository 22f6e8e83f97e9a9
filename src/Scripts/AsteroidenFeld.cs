/*
 * Spawns a random number of asteroids once at start, each a random pick from the asteroids array,
 * parented under this object. Each is placed at a random distance between 5 and range in the
 * horizontal plane at this object's height and given a random rotation.
 */
using UnityEngine;

public class AsteroidenFeld : MonoBehaviour
{
    public GameObject[] asteroids;
    public float range = 50;
    public int max_asteroid_amount = 50;
    public int min_asteroid_amount = 10;

    // Start is called before the first frame update
    void Start()
    {
        for (int i = 0; i < Random.Range(min_asteroid_amount, max_asteroid_amount); i++)
        {


            // calculate the position, distance to parent-object and rotation
            float distance = Random.Range(5, range);
            float angle = Random.Range(0, 360) / (2f * Mathf.PI);

            // Both coordinates share one distance, so every asteroid sits on a circle of that
            // radius around the parent with a zero y offset.
            float x = distance * Mathf.Cos(angle);
            float z = distance * Mathf.Sin(angle);
            // The int overload of Random.Range excludes its upper bound, so any index it returns
            // is valid; an empty array makes the indexing throw.
            GameObject newAsteroid = Instantiate(asteroids[Random.Range(0, asteroids.Length)], transform);

            newAsteroid.layer = 9;
            newAsteroid.transform.position = gameObject.transform.position + new Vector3(x, 0, z);
            newAsteroid.transform.eulerAngles = new Vector3(Random.Range(0, 360), Random.Range(0, 360), Random.Range(0, 360));
        }
    }

}
