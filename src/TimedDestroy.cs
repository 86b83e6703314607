/*
 * Destroys its GameObject once accumulated frame time exceeds destroyTime seconds.
 */
using UnityEngine;

public class TimedDestroy : MonoBehaviour
{
    public float destroyTime;

    private float timer;

    private void Update()
    {
        timer += Time.deltaTime;
        if (timer > destroyTime)
        {
            Destroy(gameObject);
        }
    }
}
