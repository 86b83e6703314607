/*
 * Drives the example scene with phrases and controller lines fed into it, then checks the ship,
 * bubble, morale, music and enemies after set spans of play. The constructor builds the scene and
 * plays a tenth of a second, so the first frames have run before any test starts. Say and Push
 * wrap the feed-then-play pattern. The read-only helpers take the heading, the velocity and the
 * spawned clones straight from the scene.
 */
using System;
using System.Linq;
using aldaren.Audio;
using UnityEngine;
using UnityEngine.Windows.Speech;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>The game jobs, in the example scene that the start builds, fed as the start feeds it.</summary>
public class GameTests : SceneTest
{
    /// <summary>
    /// Not readonly, because one test clears the engine and builds a fresh scene into this field.
    /// </summary>
    ExampleScene scene;

    public GameTests()
    {
        scene = ExampleScene.Build();
        scene.Play(0.1f);
    }

    Ship Ship => scene.Ship;
    string Bubble => scene.Bubble.text.text;
    /// <summary>
    /// Angle of forward in the ground plane, measured from +z in degrees, positive towards +x.
    /// Facing +x gives atan2(1, 0) = 90; a left turn reads negative.
    /// </summary>
    float Heading => MathF.Atan2(Ship.transform.forward.x, Ship.transform.forward.z) * 180f / MathF.PI;
    Vector3 Velocity => Ship.rb.velocity;
    /// <summary>
    /// Only active objects are found, and every object has a Transform. So this lists the active
    /// copies carrying Instantiate's (Clone) suffix.
    /// </summary>
    GameObject[] Clones(string name) => Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).Where(o => o.name == name + "(Clone)").ToArray();

    /// <summary>
    /// Feeds a phrase and plays on, by default a tenth of a second, so its effects have frames in
    /// which to land.
    /// </summary>
    void Say(string phrase, float after = 0.1f)
    {
        scene.Feed(phrase);
        scene.Play(after);
    }

    /// <summary>
    /// Holds the stick for 0.04 seconds, then centres it for 0.04 more. The speed tests count each
    /// call as one step.
    /// </summary>
    void Push(float vertical)
    {
        scene.Feed("stick Vertical " + vertical);
        scene.Play(0.04f);
        scene.Feed("stick Vertical 0");
        scene.Play(0.04f);
    }

    [Fact]
    public void VoiceCommandsSteerTheShip()
    {
        // Each phrase gets a short play. left gets half a second so the heading can turn past five
        // degrees.
        Say("faster");
        Assert.Equal(1, Ship.CurrentSpeedStep);
        Say("max speed");
        Assert.Equal(Ship.NumSpeedSteps, Ship.CurrentSpeedStep);
        Say("stop");
        Assert.Equal(0, Ship.CurrentSpeedStep);
        Say("left", 0.5f);
        Assert.True(Heading < -5f);
        Say("reverse");
        Assert.True(Vector3.Dot(Velocity, Ship.transform.forward) < 0f);
        Say("jump");
        Assert.True(Velocity.y > 0f);
        Say("fly", 0.5f);
        Assert.Equal(1f, Ship.transform.position.y);
        // land frees the height constraint, and within 0.02 seconds the ship has sunk below zero.
        Say("land", 0.02f);
        Assert.Equal(RigidbodyConstraints.None, Ship.rb.constraints);
        Assert.True(Ship.transform.position.y < 0f);
        Say("god mode");
        Assert.Equal(99999, Ship.Hitpoints);
    }

    [Fact]
    public void HardLeftSteersForThreeTurnTimesAgainstTheStick()
    {
        // The stick is held right throughout, so the lowest heading marks when hard left stops
        // overriding it.
        scene.Feed("stick Horizontal 1");
        Say("hard left", 0.02f);
        var headings = Enumerable.Range(0, 125).Select(_ => { scene.Play(0.02f); return Heading; }).ToList();
        // After headings[i], (i + 2) × 0.02 seconds have passed: one frame from Say, plus i + 1
        // frames. A minimum at index 85 gives 87 × 0.02 = 1.74.
        float turnedBack = (headings.IndexOf(headings.Min()) + 2) * 0.02f;
        Assert.InRange(turnedBack, 1.5f, 2f);
    }

    [Fact]
    public void FireShootsEveryCannonInTheScene()
    {
        Say("fire");
        // Six clones means one cannonball for each cannon in the built scene.
        Assert.Equal(6, Clones("Cannonball").Length);
    }

    [Fact]
    public void UnlimitedPowerDestroysEveryEnemy()
    {
        Say("unlimited power");
        Assert.Empty(Object.FindObjectsOfType<Enemy>());
        Assert.Equal("UNLIMITED POWER!!!", Bubble);
    }

    [Fact]
    public void KillAllOrTheKKeyWithAnyPhraseLeavesNoEnemy()
    {
        Say("kill all");
        Assert.Empty(Object.FindObjectsOfType<Enemy>());

        // The scene is rebuilt from empty. With K held, the phrase stop is enough to leave no
        // enemy.
        Engine.Clear();
        scene = ExampleScene.Build();
        scene.Play(0.04f);
        Input.Press("K");
        // The phrase is queued straight into the recognizer instead of going through Feed.
        KeywordRecognizer.Hear("stop");
        scene.Play(0.04f);
        Assert.Empty(Object.FindObjectsOfType<Enemy>());
    }

    [Fact]
    public void RepliesToPhrasesAndIgnoresUnknownOnes()
    {
        Say("hello");
        // hello is not logged, and the bubble keeps showing dots.
        Assert.DoesNotContain("hello", Log.ToString());
        Assert.Equal("...", Bubble);
        Say("russia");
        Assert.Equal("Flock 2", Bubble);
        // russia also starts the microphone object's own audio source.
        Assert.True(Object.FindObjectOfType<MicrophoneInput>().GetComponent<AudioSource>().isPlaying);
        Say("who is joe");
        Assert.Equal("Joe mama", Bubble);
        scene.Play(1f);
        Say("suicide");
        Assert.Equal(-900, Ship.Hitpoints);
        Assert.Equal("sure...", Bubble);
    }

    [Fact]
    public void MoraleRisesAndPlaysItsSound()
    {
        // are lifts morale to 0.9, and the bar's x scale follows it, both checked to three
        // decimals.
        Say("are");
        Assert.Equal(0.9f, scene.Happiness.happiness, 3);
        Assert.Equal(0.9f, scene.Happiness.bar.transform.localScale.x, 3);
        Assert.Contains(AudioManager.GetAllAudioSources(AudioManager.GetSoundByName("raisemorale")), s => s.isPlaying);
    }

    [Fact]
    public void SpeakingShowsDotsAndTwoSecondsWithoutAKeywordHideThem()
    {
        // Dots show at once. They still show 1.4 seconds later, and 0.4 seconds after that the
        // bubble is empty at zero scale.
        scene.Feed("an unknown phrase");
        Assert.Equal("...", Bubble);
        scene.Play(1.4f);
        Assert.Equal("...", Bubble);
        scene.Play(0.4f);
        Assert.Equal("", Bubble);
        Assert.Equal(Vector3.zero, scene.Bubble.bubble.transform.localScale);
    }

    [Fact]
    public void TheGamepadStepsTheSpeedTurnsAndFires()
    {
        // X shows shoot at once but fires later: no cannonball after 0.1 seconds, one after 0.6,
        // moving towards negative x.
        scene.Feed("press X");
        scene.Play(0.1f);
        Assert.Equal("shoot", Bubble);
        Assert.Empty(Clones("Cannonball"));
        scene.Play(0.5f);
        Assert.True(Clones("Cannonball").Single().GetComponent<Rigidbody>().velocity.x < 0f);
        // Holding the stick up for half a second raises the speed by one step; holding it right
        // then turns the heading positive.
        scene.Feed("stick Vertical 1");
        scene.Play(0.5f);
        Assert.Equal(1, Ship.CurrentSpeedStep);
        scene.Feed("stick Horizontal 1");
        scene.Play(0.5f);
        Assert.True(Heading > 5f);
    }

    [Fact]
    public void SpeedStepStaysWithinZeroAndFive()
    {
        // Seven pushes each way, more than the five steps, check the limit at both ends.
        for (int i = 0; i < 7; i++) Push(1f);
        Assert.Equal(5, Ship.CurrentSpeedStep);
        for (int i = 0; i < 7; i++) Push(-1f);
        Assert.Equal(0, Ship.CurrentSpeedStep);
    }

    [Fact]
    public void TheHullFloatsAndDrivesTowardsItsSpeed()
    {
        // Two steps followed by five seconds of settling. The slider reads speed over five
        // TopSpeeds, near 2 / 5 = 0.4 here.
        Push(1f);
        Push(1f);
        scene.Play(5f);
        float speed = Vector3.Dot(Velocity, Ship.transform.forward);
        Assert.InRange(speed, 0.9f * 2 * Ship.TopSpeed, 1.2f * 2 * Ship.TopSpeed);
        Assert.Equal(-Ship.FloatDepth, Ship.transform.position.y, 1);
        Assert.Equal(0f, Vector3.Dot(Velocity, Ship.transform.right), 2);
        Assert.Equal(speed / (Ship.TopSpeed * 5), Ship.CurrentSpeedSlider.value, 2);
    }

    [Fact]
    public void DamageShowsOnTheBarAndDeathEndsTheGame()
    {
        // Counts OnDeath calls. The handler is removed in finally so a failed assert still
        // unsubscribes it.
        int deaths = 0;
        Action died = () => deaths++;
        Ship.OnDeath += died;
        try
        {
            ((IDamageable)Ship).TakeDamage(75);
            scene.Play(0.04f);
            Assert.Equal(0.25f, Ship.HealthBar.transform.localScale.x);
            Assert.True(Ship.smokeEffect.activeSelf);

            // The explosion appears within half a second, but the panel is still hidden. Two
            // seconds later the ship is gone, the panel shows and OnDeath has fired once.
            Say("suicide", 0.5f);
            Assert.NotEmpty(Clones("Explosion"));
            Assert.False(Ship.GameOverPanel.activeSelf);
            scene.Play(2f);
            Assert.Null(Object.FindObjectOfType<Ship>());
            Assert.True(Ship.GameOverPanel.activeSelf);
            Assert.Equal(1, deaths);
        }
        finally
        {
            Ship.OnDeath -= died;
        }
    }

    [Fact]
    public void TheBubbleScalesInShowsASpeedChangeForASecondAndScalesOut()
    {
        // A push shows faster with the bubble at full scale; a second later the bubble is empty at
        // zero scale.
        Push(1f);
        scene.Play(0.1f);
        Assert.Equal("faster", Bubble);
        Assert.Equal(Vector3.one, scene.Bubble.bubble.transform.localScale);
        scene.Play(1f);
        Assert.Equal("", Bubble);
        Assert.Equal(Vector3.zero, scene.Bubble.bubble.transform.localScale);
        Push(-1f);
        Assert.Equal("slower", Bubble);
        // Setting step 4 directly makes the next push reach the top, which reads max speed.
        Ship.CurrentSpeedStep = 4;
        Push(1f);
        Assert.Equal("max speed", Bubble);
    }

    [Fact]
    public void MusicFadesInLoopedAndStopsWithItsObject()
    {
        var source = scene.Music.audioItem.Source;
        Assert.True(source.isPlaying && source.loop);
        // With the constructor's tenth, this is one second in: about half volume. Full volume is
        // reached by 2.1 seconds.
        scene.Play(0.9f);
        Assert.InRange(source.volume, 0.4f, 0.6f);
        scene.Play(1.1f);
        Assert.Equal(1f, source.volume);
        // Destroying the music object stops its source within one frame.
        Object.Destroy(scene.Music.gameObject);
        scene.Play(0.02f);
        Assert.False(source.isPlaying);
    }

    [Fact]
    public void TheMoverBobsBetweenItsHeights()
    {
        // 125 frames of 0.02 seconds cover 2.5 seconds. The peak is near 3, and the lowest point
        // after the peak is near 0.5.
        var heights = Enumerable.Range(0, 125).Select(_ => { scene.Play(0.02f); return scene.BobbingEnemy.position.y; }).ToList();
        Assert.InRange(heights.Max(), 2.9f, 3.1f);
        Assert.InRange(heights.Skip(heights.IndexOf(heights.Max())).Min(), 0.4f, 0.6f);
    }

    [Fact]
    public void CannonballsAreDestroyedAfterTheirTime()
    {
        // Cannonballs still exist 1.5 seconds after firing and are gone by 2.1 seconds.
        Say("fire", 1.5f);
        Assert.NotEmpty(Clones("Cannonball"));
        scene.Play(0.6f);
        Assert.Empty(Clones("Cannonball"));
    }
}
