using UnityEngine;

/// <summary>
/// Fires a copy of its cannonball prefab along its forward axis.
/// </summary>
public class Cannon : MonoBehaviour
{
    public GameObject CannonballPrefab;
    public float ShootForce;

    public void Shoot()
    {
        var cannonball = Instantiate(CannonballPrefab, transform.position, transform.rotation);
        cannonball.GetComponent<Rigidbody>().AddForce(transform.forward * ShootForce, ForceMode.Impulse);
    }
}
