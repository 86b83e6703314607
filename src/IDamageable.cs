/// <summary>
/// Anything that can be hit and loses hit points.
/// </summary>
public interface IDamageable
{
    void TakeDamage(int amount);
}
