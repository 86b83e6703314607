/*
 * Bobs the object up and down at speed units per second in local space, reversing above height 3
 * and below 0.5.
 */
using UnityEngine;

public class Mover : MonoBehaviour
{
    [SerializeField] public float speed;

    private void FixedUpdate()
    {
        gameObject.transform.Translate(MovingDirection * Time.fixedDeltaTime * speed);

        if (gameObject.transform.position.y > 3)
        {
            MovingDirection = Vector3.down;
        }
        else if (gameObject.transform.position.y < .5f)
        {
            MovingDirection = Vector3.up;
        }
    }

    private Vector3 MovingDirection = Vector3.up;
}
