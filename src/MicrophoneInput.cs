/*
 * Turns voice into game actions: a keyword recognizer reports phrases from a fixed list, and the
 * handler acts on the Ship, cannons, enemies, speech bubble or happiness meter, then passes the
 * phrase on. Update watches microphone loudness separately to signal when speech starts and when
 * it times out. _micActive and _timer are shared by both paths: speech sets the flag, and a
 * recognized phrase or two quiet seconds clears it.
 */
using System;
using System.Threading.Tasks;
using Assets.Audio.Scripts;
using UnityEngine;
using UnityEngine.Windows.Speech;

public class MicrophoneInput : MonoBehaviour
{
    public static event Action OnUserSpeaking;
    /// <summary>
    /// Fires after at least two active seconds once the level drops back below the threshold,
    /// unless a recognized phrase cleared the state first.
    /// </summary>
    public static event Action OnMicrophoneTimeout;
    public static event Action<PhraseRecognizedEventArgs> OnKeyword;

    private KeywordRecognizer _recognizer;

    /// <summary>
    /// Blocks another speaking trigger for one second; cleared by the delayed continuation in
    /// Update.
    /// </summary>
    private bool _alreadyHeardSpeaking;
    public float turnTime;

    public float reverseBurstForce;
    public float jumpForce;

    /// <summary>
    /// Seconds since the last speaking trigger; advances only while _micActive is set.
    /// </summary>
    private float _timer;
    private bool _micActive;
    
    void Start()
    {
        // Only phrases in this list are ever reported, so a new command needs an entry here as
        // well as a branch in the handler.
        _recognizer = new KeywordRecognizer(new[]
        {
            "shoot",
            "fire",
            "speed",
            "reverse",
            "back",
            "faster",
            "slower",
            "left",
            "right",
            "hard left",
            "hard right",
            "soft left",
            "soft right",
            "turn around right",
            "turn around left",
            "max speed",
            "forward",
            "stop",
            "who is joe",
            "suicide",
            "unlimited power",
            "russia",
            "fly",
            "jump",
            "land",
            "surrender",
            "give up",
            "god mode",
            "kill all",
            "full speed",
            "turn right",
            "turn left",
            "turn port",
            "turn starboard",
            "full turn right",
            "full turn left",
            "starboard",
            "port",
            "are",
            "come on"
        });

        _recognizer.OnPhraseRecognized += RecognizerOnOnPhraseRecognized;
        _recognizer.Start();
    }

    void OnDestroy()
    {
        _recognizer?.Stop();
        _recognizer = null;
    }

    /// <summary>
    /// Each branch compares the phrase text, and the phrases are distinct, so only one phrase test
    /// matches.
    /// </summary>
    void RecognizerOnOnPhraseRecognized(PhraseRecognizedEventArgs args)
    {
        if (args.text == "shoot" || args.text == "fire")
        {
            foreach (Cannon c in GameObject.FindObjectsOfType<Cannon>())
            {
                c.Shoot();
            }
        }
        if (args.text == "faster")
        {
            GameObject.FindObjectOfType<Ship>().IncreaseSpeed();
        }
        if (args.text == "slower")
        {
            GameObject.FindObjectOfType<Ship>().DecreaseSpeed();
        }
        if (args.text == "left" || args.text == "turn left" || args.text == "turn port" || args.text == "port")
        {
            // Turn lengths scale turnTime by 1 (soft), 2 (plain), 3 (hard) and 4 (full); with
            // turnTime 0.5 that is 0.5, 1, 1.5 and 2 seconds, with -1 turning left and 1 right.
            GameObject.FindObjectOfType<Ship>().Turn(-1f, turnTime * 2f);
        }
        if (args.text == "right" || args.text == "turn right" || args.text == "turn starboard" || args.text == "starboard")
        {
            GameObject.FindObjectOfType<Ship>().Turn(1f, turnTime * 2f);
        }
        if (args.text == "soft left")
        {
            GameObject.FindObjectOfType<Ship>().Turn(-1f, turnTime);
        }
        if (args.text == "soft right")
        {
            GameObject.FindObjectOfType<Ship>().Turn(1f, turnTime);
        }
        if (args.text == "hard left")
        {
            GameObject.FindObjectOfType<Ship>().Turn(-1f, turnTime * 3f);
        }
        if (args.text == "hard right")
        {
            GameObject.FindObjectOfType<Ship>().Turn(1f, turnTime * 3f);
        }
        if (args.text == "turn around left" || args.text == "full turn left")
        {
            GameObject.FindObjectOfType<Ship>().Turn(-1f, turnTime * 4f);
        }
        if (args.text == "turn around right" || args.text == "full turn right")
        {
            GameObject.FindObjectOfType<Ship>().Turn(1f, turnTime * 4f);
        }
        if (args.text == "reverse" || args.text == "back")
        {
            // Going through the property keeps the step slider in sync before the backward force
            // is applied.
            GameObject.FindObjectOfType<Ship>().CurrentSpeedStep = 0;
            GameObject.FindObjectOfType<Ship>().ReverseBurst(reverseBurstForce);
        }

        if (args.text == "jump")
        {
            GameObject.FindObjectOfType<Ship>().rb.AddForce(Vector3.up * jumpForce);
        }

        if (args.text == "fly")
        {
            GameObject.FindObjectOfType<Ship>().transform.position = new Vector3(GameObject.FindObjectOfType<Ship>().transform.position.x, 1f, GameObject.FindObjectOfType<Ship>().transform.position.z);
            GameObject.FindObjectOfType<Ship>().rb.constraints = RigidbodyConstraints.FreezePositionY;
        }

        if (args.text == "land")
        {
            // Clears every constraint, not only the Y freeze set by fly.
            GameObject.FindObjectOfType<Ship>().transform.position = new Vector3(GameObject.FindObjectOfType<Ship>().transform.position.x, -0.05f, GameObject.FindObjectOfType<Ship>().transform.position.z);
            GameObject.FindObjectOfType<Ship>().rb.constraints = RigidbodyConstraints.None;
        }

        if (args.text == "god mode")
        {
            GameObject.FindObjectOfType<Ship>().Hitpoints = 99999;
        }

        if (args.text == "max speed" || args.text == "full speed" || args.text == "speed" || args.text == "forward")
        {
            // Writes the step directly, so OnSpeedChanged is not raised and the 0..5 clamp in
            // IncreaseSpeed does not apply.
            GameObject.FindObjectOfType<Ship>().CurrentSpeedStep = GameObject.FindObjectOfType<Ship>().NumSpeedSteps;
        }

        if (args.text == "stop")
        {
            GameObject.FindObjectOfType<Ship>().CurrentSpeedStep = 0;
        }

        // This and the next three returning branches skip OnKeyword, the _micActive reset and the
        // log, so the bubble shows the custom reply and the timeout can still fire.
        if (args.text == "suicide" || args.text == "give up" || args.text == "surrender")
        {
            GameObject.FindObjectOfType<Ship>().TakeDamage(1000);

            GameObject.FindObjectOfType<SpeechBubble>().ShowMessage("sure...");
            return;
        }

        // Also runs when K went down in the same frame, for whatever phrase reaches this point.
        if (args.text == "unlimited power" || Input.GetKeyDown(KeyCode.K))
        {
            foreach (Enemy e in GameObject.FindObjectsOfType<Enemy>())
            {
                // Ten hits of 1000, which is 10000 damage per enemy.
                e.TakeDamage(1000);
                e.TakeDamage(1000);
                e.TakeDamage(1000);
                e.TakeDamage(1000);
                e.TakeDamage(1000);
                e.TakeDamage(1000);
                e.TakeDamage(1000);
                e.TakeDamage(1000);
                e.TakeDamage(1000);
                e.TakeDamage(1000);
            }

            GameObject.FindObjectOfType<SpeechBubble>().ShowMessage("UNLIMITED POWER!!!");
            return;
        }

        if (args.text == "kill all")
        {
            foreach (Enemy e in GameObject.FindObjectsOfType<Enemy>())
            {
                e.TakeDamage(1000);
                e.TakeDamage(1000);
                e.TakeDamage(1000);
                e.TakeDamage(1000);
                e.TakeDamage(1000);
                e.TakeDamage(1000);
                e.TakeDamage(1000);
                e.TakeDamage(1000);
                e.TakeDamage(1000);
                e.TakeDamage(1000);
            }
        }

        if (args.text == "russia")
        {
            gameObject.GetComponent<AudioSource>().Play();
            
            GameObject.FindObjectOfType<SpeechBubble>().ShowMessage("Flock 2");
            return;
        }

        if (args.text == "who is joe")
        {
            GameObject.FindObjectOfType<SpeechBubble>().ShowMessage("Joe mama");
            return;
        }

        if (args.text == "are" || args.text == "come on")
        {
            if (HappinessMeter.instance != null)
            {
                HappinessMeter.instance.ChangeHappiness(0.7f);
                aldaren.Audio.AudioManager.PlaySound("raisemorale");
            }
        }
        
        // Listeners get every phrase that reaches here, including those already acted on above.
        OnKeyword?.Invoke(args);

        // A recognized phrase ends the listening window, so no timeout follows it.
        _micActive = false;

        Debug.Log("Keyword: " +
            args.text + "; Confidence: " +
            args.confidence + "; Start Time: " +
                  args.phraseStartTime + "; Duration: " +
                  args.phraseDuration);
    }

    /// <summary>
    /// async void so the speaking branch can wait: at the await this call returns, and its
    /// remainder, including the end-of-listening check, runs after the one-second delay. Later
    /// frames still call Update, and _alreadyHeardSpeaking stops them from triggering again.
    /// </summary>
    private async void Update()
    {
        if (_micActive)
        {
            _timer += Time.deltaTime;
        }

        // Start listenting
        if (MicInput.MicLoudnessinDecibels > -70f && !_alreadyHeardSpeaking)
        {
            // Each trigger restarts the two-second window, so ongoing speech delays the timeout.
            _timer = 0f;
            _micActive = true;
            OnUserSpeaking?.Invoke();

            _alreadyHeardSpeaking = true;

            await Task.Delay(TimeSpan.FromSeconds(1));
            _alreadyHeardSpeaking = false;
        }

        // End listening
        if (MicInput.MicLoudnessinDecibels < -70f && _timer >= 2f && _micActive)
        {
            // Example: speech at 0 s, then silence; _timer passes 2 at about 2 s and this fires
            // once, because the flag is then cleared. A level of exactly -70 dB neither starts nor
            // ends listening.
            OnMicrophoneTimeout?.Invoke();
            _micActive = false;
        }
    }
}
