/*
 * Destroys the marker's own GameObject when DestroySelf is invoked.
 */
using UnityEngine;

public class NavMarker : MonoBehaviour
{
    private void DestroySelf()
    {
        Destroy(this.gameObject);
    }
}
