/*
 * Builds a small naval scene in code and then drives it. Build makes an audio manager with two
 * silent clips, a music player, a ship whose UI and cannons are separate objects, two enemies (one
 * also carrying a Mover), a speech bubble, a happiness meter and a voice object with microphone
 * input. Feed turns a typed line into a button press, a held axis, or a burst of microphone sound
 * followed by a phrase. Play advances the engine frame by frame and prints each new bubble text,
 * and Status reads back the ship, enemies and meter.
 */
using System;
using System.Globalization;
using System.Linq;
using aldaren.Audio;
using Assets.Audio.Scripts;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Windows.Speech;

/// <summary>
/// The host's part: builds in code the scene that the scene file and the inspector would make,
/// hands typed lines to the input devices and shows what the screen would.
/// </summary>
public class ExampleScene
{
    public Ship Ship;
    public SpeechBubble Bubble;
    public HappinessMeter Happiness;
    public MusicPlayer Music;
    public Transform BobbingEnemy;

    /// <summary>0.3 s of loud sound at the microphone's 44.1 kHz.</summary>
    static readonly float[] Burst = Enumerable.Repeat(0.5f, 13230).ToArray();

    /// <summary>
    /// The bubble text last printed by Play, kept across calls; it starts null, so nothing is
    /// printed while the bubble's text also stays null.
    /// </summary>
    string shown;

    public static ExampleScene Build()
    {
        var scene = new ExampleScene();

        var manager = new GameObject("AudioManager").AddComponent<AudioManagerComponent>();
        manager.Sounds.Add(new AudioClipSettings { Name = "ambience", Clip = Clip("ambience", 60) });
        manager.Sounds.Add(new AudioClipSettings { Name = "raisemorale", Clip = Clip("raisemorale", 2) });
        scene.Music = new GameObject("Music").AddComponent<MusicPlayer>();

        var cannonball = GameObject.CreatePrefab("Cannonball");
        // Cannon.Shoot pushes every copy through GetComponent<Rigidbody>(), so the prefab needs
        // this body.
        cannonball.AddComponent<Rigidbody>();
        cannonball.AddComponent<TimedDestroy>().destroyTime = 2f;
        var explosion = GameObject.CreatePrefab("Explosion");
        explosion.AddComponent<TimedDestroy>().destroyTime = 1f;

        var hull = new GameObject("Ship");
        var body = hull.AddComponent<Rigidbody>();
        body.mass = 10f;
        body.drag = 0.1f;
        body.angularDrag = 3f;
        var ship = scene.Ship = hull.AddComponent<Ship>();
        ship.ForcePosition = new GameObject("ForcePosition").transform;
        ship.cg = new GameObject("cg").transform;
        ship.cg.position = new Vector3(0f, -0.5f, 0f);
        ship.NumSpeedSteps = 5;
        ship.TopSpeed = 2f;
        ship.Acceleration = 1f;
        ship.FloatDepth = 0.2f;
        ship.TurnSpeed = 30f;
        ship.Hitpoints = 100;
        ship.smokeEffectHealth = 30f;
        ship.SpeedStepSlider = new GameObject("SpeedStepSlider").AddComponent<Slider>();
        ship.CurrentSpeedSlider = new GameObject("CurrentSpeedSlider").AddComponent<Slider>();
        ship.HealthBar = new GameObject("HealthBar").AddComponent<Image>();
        ship.smokeEffect = new GameObject("Smoke");
        ship.smokeEffect.SetActive(false);
        ship.ExplosionPrefab = explosion;
        ship.GameOverPanel = new GameObject("GameOverPanel");
        ship.GameOverPanel.SetActive(false);
        // Headings turn about up, where a positive angle goes from forward to right: -90 aims the
        // left cannon along -x, 90 aims the right one along +x, and 180 aims the back one along
        // -z.
        ship.LeftCannons = new[] { Cannon("LeftCannon", new Vector3(-1f, 0f, 0f), -90f, cannonball) };
        ship.RightCannons = new[] { Cannon("RightCannon", new Vector3(1f, 0f, 0f), 90f, cannonball) };
        ship.FrontCannons = new[] { Cannon("FrontCannon", new Vector3(0f, 0f, 2f), 0f, cannonball) };
        ship.BackCannons = new[] { Cannon("BackCannon", new Vector3(0f, 0f, -2f), 180f, cannonball) };

        // An enemy is a Cannon object with an Enemy added; its 500 hit points take 500 damage in
        // all before Enemy.TakeDamage destroys it.
        Cannon("Enemy", new Vector3(10f, 0f, 30f), 180f, cannonball).gameObject.AddComponent<Enemy>().Hitpoints = 500;
        var bobbing = Cannon("BobbingEnemy", new Vector3(-10f, 1f, 30f), 180f, cannonball).gameObject;
        bobbing.AddComponent<Enemy>().Hitpoints = 500;
        bobbing.AddComponent<Mover>().speed = 2f;
        scene.BobbingEnemy = bobbing.transform;

        // Built inactive, as the scene file sets the fields before OnEnable runs.
        var bubble = new GameObject("SpeechBubble");
        bubble.SetActive(false);
        scene.Bubble = bubble.AddComponent<SpeechBubble>();
        scene.Bubble.bubble = new GameObject("Bubble").AddComponent<Image>();
        scene.Bubble.text = new GameObject("BubbleText").AddComponent<TextMeshProUGUI>();
        bubble.SetActive(true);

        scene.Happiness = new GameObject("HappinessMeter").AddComponent<HappinessMeter>();
        scene.Happiness.bar = new GameObject("HappinessBar").AddComponent<Image>();
        scene.Happiness.happiness = 0.2f;

        var voice = new GameObject("Voice");
        var microphoneInput = voice.AddComponent<MicrophoneInput>();
        microphoneInput.turnTime = 0.5f;
        microphoneInput.reverseBurstForce = 5000f;
        microphoneInput.jumpForce = 3000f;
        voice.AddComponent<AudioSource>().clip = Clip("russia", 5);
        voice.AddComponent<MicInput>();
        return scene;
    }

    /// <summary>
    /// A silent mono clip at 8000 Hz, so its length in seconds equals seconds: 2 gives 16000
    /// samples and a length of 2 s.
    /// </summary>
    static AudioClip Clip(string name, int seconds) => AudioClip.Create(name, seconds * 8000, 1, 8000, false);

    static Cannon Cannon(string name, Vector3 position, float heading, GameObject cannonball)
    {
        var cannon = new GameObject(name).AddComponent<Cannon>();
        cannon.transform.position = position;
        cannon.transform.rotation = Quaternion.AngleAxis(heading, Vector3.up);
        cannon.CannonballPrefab = cannonball;
        cannon.ShootForce = 20f;
        return cannon;
    }

    /// <summary>
    /// "press NAME" presses a button or key for a frame, "stick AXIS VALUE" holds an axis; any other
    /// line is spoken: the microphone hears a burst of sound, then the recognizer hears the line.
    /// </summary>
    public void Feed(string line)
    {
        // Words are split on single spaces, so a doubled space yields an empty word, the length
        // test fails and the line is spoken instead.
        var words = line.Split(' ');
        if (words[0] == "press" && words.Length == 2)
        {
            Input.Press(words[1]);
        }
        else if (words[0] == "stick" && words.Length == 3)
        {
            // The value is read with the invariant culture, so 0.5 and not 0,5; text that is not a
            // number throws out of Feed.
            Input.SetAxis(words[1], float.Parse(words[2], CultureInfo.InvariantCulture));
        }
        else
        {
            // At 0.02 s a frame the microphone records 882 samples per frame, so the 13230-sample
            // burst fills 15 of the 20 frames that Play(0.4f) runs before the phrase reaches the
            // recognizer.
            Microphone.Hear(Burst);
            Play(0.4f);
            KeywordRecognizer.Hear(line);
        }
    }

    /// <summary>Runs the scene in real time, showing the bubble's text each time it changes.</summary>
    public void Play(float seconds)
    {
        // Whole frames: 2.6 s gives 130 and 0.4 s gives 20; each Run call plays a single frame
        // paced to the wall clock, so the bubble is checked after every frame.
        for (int frames = (int)Math.Round(seconds / Engine.FrameTime); frames > 0; frames--)
        {
            Engine.Run(Engine.FrameTime);
            if (Bubble.text.text != shown)
            {
                shown = Bubble.text.text;
                Console.WriteLine("bubble: \"" + shown + "\"");
            }
        }
    }

    public string Status()
    {
        // The heading is the angle of forward from +z toward +x: forward (1, 0, 0) gives atan2(1,
        // 0) = 90 degrees and (0, 0, -1) gives 180; enemies are counted as they stand, so a
        // destroyed one drops out.
        var position = Ship.transform.position;
        var forward = Ship.transform.forward;
        return string.Format(CultureInfo.InvariantCulture,
            "status: speed step {0} | position ({1:F1}, {2:F2}, {3:F1}) | heading {4:F0} | hitpoints {5}{6} | enemies {7} | happiness {8:F1} | smoke {9} | game over {10}",
            Ship.CurrentSpeedStep, position.x, position.y, position.z, Math.Atan2(forward.x, forward.z) * 180 / Math.PI,
            Ship.Hitpoints, Ship ? "" : " (ship destroyed)", UnityEngine.Object.FindObjectsOfType<Enemy>().Length,
            Happiness.happiness, Ship.smokeEffect.activeSelf ? "on" : "off", Ship.GameOverPanel.activeSelf ? "shown" : "hidden");
    }
}
