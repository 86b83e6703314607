using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The crew's morale, kept within 0..1 and shown on a bar's x scale.
/// </summary>
public class HappinessMeter : MonoBehaviour
{
    public static HappinessMeter instance;

    public Image bar;
    public float happiness;

    void Awake()
    {
        instance = this;
    }

    public void ChangeHappiness(float amount)
    {
        happiness = Mathf.Clamp(happiness + amount, 0f, 1f);
        bar.transform.localScale = new Vector3(happiness, 1f, 1f);
    }
}
