/*
 * Drives the player ship: Update turns stick and button input into speed steps and delayed cannon
 * salvos, and FixedUpdate turns the speed step, a buoyancy rule and any pending voice turn into
 * Rigidbody forces. Other components steer it through the public methods and CurrentSpeedStep, and
 * follow it through the static events.
 */
using System;
using System.Threading.Tasks;
using Assets.Audio.Scripts;
using UnityEngine;
using UnityEngine.UI;
using aldaren.Audio;
using Random = UnityEngine.Random;

[RequireComponent(typeof(Rigidbody))]
public class Ship : MonoBehaviour, IDamageable
{
    public static event Action OnShoot;
    public static event Action<int, int> OnSpeedChanged;
    public static event Action OnDamageTaken;
    public static event Action OnDeath;

    public Rigidbody rb;

    public float TopSpeed;
    /// <summary>
    /// Writing this field directly skips the slider update in CurrentSpeedStep.
    /// </summary>
    public int _currentSpeedStep;
    public int NumSpeedSteps;
    public float Acceleration;

    public Transform ForcePosition;
    public float FloatingScaling;
    public Transform cg;

    public Slider SpeedStepSlider;
    public Slider CurrentSpeedSlider;

    public float TurnSpeed;
    public float FloatDepth;

    public int CurrentSpeedStep
    {
        get => _currentSpeedStep;
        set
        {
            _currentSpeedStep = value;
            if (SpeedStepSlider != null)
            {
                SpeedStepSlider.value = _currentSpeedStep;
            }
        }
    }

    public Cannon[] LeftCannons;
    public Cannon[] RightCannons;
    public Cannon[] FrontCannons;
    public Cannon[] BackCannons;

    public Image HealthBar;
    public int Hitpoints;
    public GameObject ExplosionPrefab;
    public GameObject smokeEffect;
    public GameObject GameOverPanel;
    private int initialHitpoints;

    private float voiceTurnTimer = 0f;
    private float voiceTurnDir = 0f;

    /// <summary>
    /// Starts false, so the stick must read exactly 0 once before the first speed change.
    /// </summary>
    private bool _canPressAgain;

    void Start()
    {
        rb = GetComponent<Rigidbody>();
        rb.centerOfMass = transform.InverseTransformDirection(cg.position - transform.position);
        var pos = transform.position;
        // Starts at depth FloatDepth, where the buoyancy in FixedUpdate balances gravity.
        pos.y = -FloatDepth;
        transform.position = pos;
        initialHitpoints = Hitpoints;
    }

    void Update()
    {
        if (Time.timeScale == 0)
        {
            return;
        }

        var upDown = Input.GetAxis("Vertical");
        // One step per push past 0.95, re-armed only when the axis reads 0.
        if (upDown > 0.95 && _canPressAgain)
        {
            IncreaseSpeed();
            _canPressAgain = false;
        }

        if (upDown < -0.95 && _canPressAgain)
        {
            DecreaseSpeed();
            _canPressAgain = false;
        }

        if (upDown == 0)
        {
            _canPressAgain = true;
        }

        if (Hitpoints <= smokeEffectHealth)
        {
            smokeEffect.SetActive(true);
        }
        else
        {
            smokeEffect.SetActive(false);
        }

        if (Input.GetButtonDown("X"))
        {
            Shoot(LeftCannons);
        }

        if (Input.GetButtonDown("B"))
        {
            Shoot(RightCannons);
        }

        if (Input.GetButtonDown("Y"))
        {
            Shoot(FrontCannons);
        }

        if (Input.GetButtonDown("A"))
        {
            Shoot(BackCannons);
        }
    }

    public void DecreaseSpeed()
    {
        // The event gets the old and new step before the assignment; at a bound they are equal,
        // for example (5, 5).
        var newSpeed = Mathf.Clamp(CurrentSpeedStep - 1, 0, 5);
        OnSpeedChanged?.Invoke(CurrentSpeedStep, newSpeed);
        CurrentSpeedStep = newSpeed;
    }

    public void IncreaseSpeed()
    {
        var newSpeed = Mathf.Clamp(CurrentSpeedStep + 1, 0, 5);
        OnSpeedChanged?.Invoke(CurrentSpeedStep, newSpeed);
        CurrentSpeedStep = newSpeed;
    }

    public void Turn(float dir, float duration)
    {
        // FixedUpdate counts duration down and overrides the stick with dir while it is positive;
        // a new call replaces a running turn.
        voiceTurnDir = dir;
        voiceTurnTimer = duration;
    }

    public void ReverseBurst(float force)
    {
        rb.AddForce(-transform.forward * force);
    }

    /// <summary>
    /// async void so the explosion sequence can space spawns out. Only the hit that takes the hit
    /// points to 0 or below starts the sequence.
    /// </summary>
    public async void TakeDamage(int amount)
    {
        Hitpoints -= amount;
        // Example: 50 of 100 initial hit points scales the bar to half width.
        if (HealthBar != null)
        {
            // health bar anim
            HealthBar.transform.localScale =
                new Vector3((float)Hitpoints / initialHitpoints, 1f, 1f);
        }

        if (Hitpoints <= 0 && Hitpoints + amount > 0)
        {
            // Ten explosions 100 ms apart, about one second, then five closer in at once.
            for (int i = 0; i < 10; i++)
            {
                Instantiate(ExplosionPrefab, transform.position + Random.onUnitSphere,
                    Quaternion.identity);
                await Task.Delay(100);
            }

            for (int i = 0; i < 5; i++)
            {
                Instantiate(ExplosionPrefab, transform.position + 0.5f * Random.onUnitSphere,
                    Quaternion.identity);
            }

            Destroy(gameObject);

            // This continuation runs after the destroy, since the delay is not tied to the object.
            await Task.Delay(1000);
            GameOverPanel.SetActive(true);
            OnDeath?.Invoke();
        }
    }

    private async void Shoot(Cannon[] cannons)
    {
        // Listeners hear the shot half a second before the first cannon fires; the rest follow 100
        // ms apart in array order.
        OnShoot?.Invoke();
        await Task.Delay(500);
        foreach (Cannon c in cannons)
        {
            c.Shoot();
            await Task.Delay(100);
        }
    }

    private void FixedUpdate()
    {
        // drive
        float maxSpeed = TopSpeed * CurrentSpeedStep;

        var forward = Vector3.ProjectOnPlane(transform.forward, Vector3.up);
        float direction = Vector3.Dot(rb.velocity, forward);

        // Example: TopSpeed 2 at step 3 gives maxSpeed 6; the push applies below 7.2, and at 3.6
        // forward alpha is 0.5, giving half of Acceleration. At step 0 only backward drift is
        // pushed: direction/0 is negative infinity, which Lerp clamps to full Acceleration.
        if (direction < maxSpeed * 1.2)
        {
            var alpha = direction / maxSpeed / 1.2f;
            var force = Mathf.Clamp(Mathf.Lerp(Acceleration, 0f, alpha), 0f, Acceleration);
            rb.AddForceAtPosition(force * forward, ForcePosition.position, ForceMode.Impulse);
        }

        // buoyancy
        var floatScale = Mathf.Clamp(-transform.position.y + FloatDepth, 0f, 10f);
        // With downward gravity, at y = -FloatDepth floatScale is 2 * FloatDepth and the halved
        // force equals the weight; higher up it shrinks to 0, and deeper it grows up to scale 10.
        var floatForce = -rb.mass * Physics.gravity.y * floatScale / FloatDepth;
        rb.AddForceAtPosition(0.5f * floatForce * Vector3.up, transform.position,
            ForceMode.Force);

        // side friction
        var dr = Vector3.Dot(transform.right, rb.velocity);
        // Impulse against sideways velocity, damping drift across the heading.
        rb.AddForceAtPosition(-dr * 2 * transform.right, transform.position,
            ForceMode.Impulse);

        var turn = Input.GetAxis("Horizontal");
        // The timer keeps dropping below 0 between voice turns, leaving the stick in charge.
        voiceTurnTimer -= Time.fixedDeltaTime;
        if (voiceTurnTimer > 0f)
        {
            turn = voiceTurnDir;
        }

        rb.AddTorque(turn * TurnSpeed * Vector3.up);

        // Speed slider
        if (CurrentSpeedSlider != null)
        {
            // Forward speed as a fraction of the step-5 limit.
            CurrentSpeedSlider.value = direction / (TopSpeed * 5);
        }
    }

    public float smokeEffectHealth;
}
