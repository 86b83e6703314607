using UnityEngine;

/// <summary>
/// An enemy ship that is destroyed once its hit points reach 0.
/// </summary>
public class Enemy : MonoBehaviour, IDamageable
{
    public int Hitpoints;

    public void TakeDamage(int amount)
    {
        Hitpoints -= amount;
        if (Hitpoints <= 0)
        {
            Destroy(gameObject);
        }
    }
}
