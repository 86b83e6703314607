/*
 * Exercises the audio library against a fresh scene. The constructor puts a manager with one named
 * sound, boom, into the scene. Each test then calls the static AudioManager entry points, groups,
 * items or players, and checks the pooled sources through the Playing helper. Timed behaviour is
 * checked after Engine.Run calls with set second counts, so fades, sequences and delays are tested
 * at known moments. The base class empties the scene around each test and captures the console in
 * Log, which the tests read for warnings and errors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using aldaren.Audio;
using aldaren.Util;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>The audio library's jobs, through a scene with an AudioManagerComponent as a scene holds it.</summary>
public class AudioTests : SceneTest
{
    /// <summary>
    /// Built in the constructor. The tests mostly reach it through AudioManager's static calls, and
    /// read its AudioPool, Sounds and AudioGroups lists directly.
    /// </summary>
    readonly AudioManagerComponent manager;
    /// <summary>
    /// boom lasts one second, and a and b last 0.2 seconds each. The sequence and fade tests time
    /// their Engine.Run steps against these lengths.
    /// </summary>
    readonly AudioClip boom = Clip("boom", 1f), a = Clip("a", 0.2f), b = Clip("b", 0.2f);

    public AudioTests()
    {
        manager = new GameObject("AudioManager").AddComponent<AudioManagerComponent>();
        // Registers boom under the name that PlaySound("boom"), PlayPath("boom") and the players
        // look up.
        manager.Sounds.Add(new AudioClipSettings { Name = "boom", Clip = boom });
    }

    /// <summary>
    /// Makes a clip with one channel at 1000 samples a second, so the sample count equals the
    /// length in milliseconds: 0.2 seconds gives 200 samples.
    /// </summary>
    static AudioClip Clip(string name, float seconds) => AudioClip.Create(name, (int)(seconds * 1000), 1, 1000, false);

    /// <summary>
    /// Builds a group holding a then b, and adds it to the manager so PlayGroup and PlayPath can
    /// find it by name. The sequence tests expect the order a, b.
    /// </summary>
    AudioGroup Group(string name, Mode mode, bool loop = false)
    {
        var group = ScriptableObject.CreateInstance<AudioGroup>();
        group.Name = name;
        group.PlayMode = mode;
        group.Loop = loop;
        group.Clips.Add(new AudioClipSettings { Name = "a", Clip = a });
        group.Clips.Add(new AudioClipSettings { Name = "b", Clip = b });
        manager.AudioGroups.Add(group);
        return group;
    }

    /// <summary>
    /// Clips of the pool's playing sources, in pool order. A paused or stopped source drops out of
    /// this list.
    /// </summary>
    IEnumerable<AudioClip> Playing => manager.AudioPool.Where(s => s.isPlaying).Select(s => s.clip);

    [Fact]
    public void PlaysByNameClipOrSettingsOnAPooledSource()
    {
        var byName = AudioManager.PlaySound("boom");
        Assert.True(byName.Source.isPlaying);
        Assert.Same(boom, byName.Source.clip);
        Assert.True(AudioManager.PlaySound(a, loop: true).Source.loop);
        // Both ranges are switched on, so only containment in each range is checked, not exact
        // values.
        var settings = new AudioClipSettings { Clip = b, RandomizePitch = true, MinPitch = 0.5f, MaxPitch = 0.8f, RandomizeVolume = true, MinVolume = 0.2f, MaxVolume = 0.4f };
        var source = AudioManager.PlaySound(settings).Source;
        Assert.InRange(source.pitch, 0.5f, 0.8f);
        Assert.InRange(source.volume, 0.2f, 0.4f);
        // Three plays, with none finished, leave three sources in the pool.
        Assert.Equal(3, manager.AudioPool.Count);
    }

    [Fact]
    public void UnknownNamesWarnOrErrAndNoManagerThrows()
    {
        // An unknown sound name gives null and a warning; an unknown group name gives null and an
        // error. Both are read from the captured console.
        Assert.Null(AudioManager.PlaySound("nothing"));
        Assert.Contains("Warning: Could not find the sound called 'nothing'", Log.ToString());
        Assert.Null(AudioManager.PlayGroup("nothing"));
        Assert.Contains("Error: 'nothing' is not added to the AudioManager.", Log.ToString());
        // Once the scene is emptied the manager is gone, and PlaySound then throws instead of
        // returning null.
        Engine.Clear();
        Assert.Throws<Exception>(() => AudioManager.PlaySound("boom"));
    }

    [Fact]
    public void PlayPathFindsAGroupClipOrASoundAndPlaysACopy()
    {
        var group = Group("Steps", Mode.Sequence);
        // A path is a group name, a slash and a clip name. The item holds a copy of the clip
        // settings, not the group's own entry.
        var fromGroup = AudioManager.PlayPath("Steps/b");
        Assert.Same(b, fromGroup.Source.clip);
        Assert.NotSame(group.Clips[1], fromGroup.AudioClipSettings);
        // A bare name is found among the manager's sounds, and it is also played from a copy.
        var sound = AudioManager.PlayPath("boom");
        Assert.Same(boom, sound.Source.clip);
        Assert.NotSame(manager.Sounds[0], sound.AudioClipSettings);
    }

    [Fact]
    public void RandomGroupsAndClipsByIndexOrName()
    {
        var group = Group("Hits", Mode.Random, loop: true);
        // Random mode may pick either clip, so only membership is checked. The group's Loop flag
        // reaches the source.
        var item = group.Play();
        Assert.Contains(item.Source.clip, new[] { a, b });
        Assert.Same(group, item.Group);
        Assert.True(item.Source.loop);
        // A simulated play returns an item with no source whose status still reads Playing.
        var simulated = AudioManager.PlayGroup(group, simulate: true);
        Assert.Null(simulated.Source);
        Assert.Equal(AudioStatus.Playing, simulated.Status);
        // Index 1 and the name a pick their clips directly, whatever the mode.
        Assert.Same(b, group.PlayClipByIndex(1).Source.clip);
        Assert.Same(a, group.PlayClipByName("a").Source.clip);
    }

    [Fact]
    public void SequenceGroupPlaysInOrderAndRestartsWhenItLoops()
    {
        Group("Steps", Mode.Sequence, loop: true);
        // Stopping the first item stops the whole sequence: at 0.3 seconds, after a would have
        // ended, nothing plays.
        AudioManager.PlayGroup("Steps").Stop();
        Engine.Run(0.3f);
        Assert.Empty(Playing);
        // Timeline: a plays from 0 to 0.2 and b from 0.2 to 0.4, so b is heard at 0.3. At 0.5 the
        // loop has restarted with a.
        AudioManager.PlayGroup("Steps");
        Assert.Equal(new[] { a }, Playing);
        Engine.Run(0.3f);
        Assert.Equal(new[] { b }, Playing);
        Engine.Run(0.2f);
        Assert.Equal(new[] { a }, Playing);
    }

    [Fact]
    public void SequenceGroupCrossFadesIntoItsNextClip()
    {
        var group = Group("Steps", Mode.Sequence);
        // At 0.14 seconds the fade has begun and a has not ended at 0.2, so both clips are heard
        // and the first item reads FadingOut.
        group.CrossFade = true;
        group.CrossFadeDuration = 0.1f;
        var first = AudioManager.PlayGroup("Steps");
        Engine.Run(0.14f);
        // Ordered by name, because the pool order of the two sources is not under test.
        Assert.Equal(new[] { a, b }, Playing.OrderBy(c => c.name));
        Assert.Equal(AudioStatus.FadingOut, first.Status);
    }

    [Fact]
    public void StopPauseAndResumeBySourceClipOrAllAndReuseTheFreedSources()
    {
        // Two boom sources and one a source. Pausing by clip affects both boom sources; stopping
        // by source affects only the first.
        var first = AudioManager.PlaySound("boom");
        AudioManager.PlaySound("boom");
        AudioManager.PlaySound(a);
        AudioManager.Pause(boom);
        Assert.Equal(new[] { a }, Playing);
        AudioManager.Resume(boom);
        Assert.Equal(3, Playing.Count());
        // After first's source is stopped, PauseAll and ResumeAll act on the two that remain, so
        // two play again.
        AudioManager.Stop(first.Source);
        AudioManager.PauseAll();
        Assert.Empty(Playing);
        AudioManager.ResumeAll();
        Assert.Equal(2, Playing.Count());
        AudioManager.Stop(boom);
        Assert.Equal(new[] { a }, Playing);
        AudioManager.StopAll();
        Assert.Empty(Playing);
        // StopAll leaves three free sources. The new play reuses one of them, and the pool stays
        // at three.
        Assert.Contains(AudioManager.PlaySound("boom").Source, manager.AudioPool);
        Assert.Equal(3, manager.AudioPool.Count);
    }

    [Fact]
    public void AnItemFadesOverItsDurationAndReportsEachStatusChange()
    {
        // boom lasts one second, so a 0.2 second fade ends before the clip does. Halfway through,
        // the volume is near 0.5, checked to two decimals.
        var item = AudioManager.PlaySound("boom");
        var changes = new List<AudioStatus>();
        item.OnStatusChanged += (from, to) => changes.Add(to);
        item.FadeOut(0.2f);
        Engine.Run(0.1f);
        Assert.Equal(0.5f, item.Source.volume, 2);
        Engine.Run(0.1f);
        Assert.Equal(0f, item.Source.volume);
        item.FadeIn(0.2f);
        Engine.Run(0.2f);
        Assert.Equal(1f, item.Source.volume);
        item.Pause();
        Assert.False(item.Source.isPlaying);
        item.Resume();
        Assert.True(item.Source.isPlaying);
        item.Stop();
        Assert.False(item.Source.isPlaying);
        // The simulated item has no source but still goes through Paused and back. Only item's
        // changes land in the list.
        var simulated = AudioManager.PlaySound(manager.Sounds[0], simulate: true);
        simulated.Pause();
        Assert.Equal(AudioStatus.Paused, simulated.Status);
        simulated.Resume();
        // After the stop, the source's AudioItemComponent no longer refers to an item.
        Assert.Null(item.Source.GetComponent<AudioItemComponent>().AudioItem);
        // Each fade settles back into Playing; pause, resume and stop add one change each, seven
        // in all.
        Assert.Equal(new[] { AudioStatus.FadingOut, AudioStatus.Playing, AudioStatus.FadingIn, AudioStatus.Playing, AudioStatus.Paused, AudioStatus.Playing, AudioStatus.Stopped }, changes);
    }

    /// <summary>
    /// AddComponent already runs Awake and OnEnable in the scene, so these fields are set in time
    /// only for what reads them later.
    /// </summary>
    AudioPlayer Player(AudioPlayer.StartMode mode)
    {
        var player = new GameObject("Player").AddComponent<AudioPlayer>();
        player.Mode = mode;
        player.audioPath = "boom";
        player.Settings = new AudioClipSettings { Volume = 0.3f };
        return player;
    }

    [Fact]
    public void AnAudioPlayerStartsAtStartAfterItsDelayOrWhenAsked()
    {
        var atStart = Player(AudioPlayer.StartMode.Start);
        var delayed = Player(AudioPlayer.StartMode.Delayed);
        // One second of delay: the player is not playing at 0.5 seconds but is playing by 1.1.
        delayed.StartDelay = 1;
        var manual = Player(AudioPlayer.StartMode.Manual);
        // Giving the manual player a group makes Play use that group instead of the boom path.
        manual.AudioGroup = Group("Steps", Mode.Sequence);
        Engine.Run(0.5f);
        Assert.Same(boom, atStart.AudioItem.Source.clip);
        Assert.Equal(0.3f, atStart.AudioItem.Source.volume);
        Assert.Null(delayed.AudioItem);
        Engine.Run(0.6f);
        Assert.True(delayed.AudioItem.Source.isPlaying);
        Assert.Null(manual.AudioItem);
        manual.Play();
        Assert.Same(manual.AudioGroup, manual.AudioItem.Group);
    }

    [Fact]
    public void UIElementsPlayOnPointerEventsOnlyWhileInteractable()
    {
        // One object holds a Selectable, whose interactable flag both UI elements respect: one
        // plays by path, the other through a player.
        var button = new GameObject("Button");
        var selectable = button.AddComponent<Selectable>();
        var byPath = button.AddComponent<AudioPlayerUIElementMethod2>();
        byPath.PointerClickAudio = "boom";
        byPath.PointerEnterAudio = "boom";
        var byPlayer = button.AddComponent<AudioPlayerUIElement>();
        byPlayer.PointerExitAudioPlayer = Player(AudioPlayer.StartMode.Manual);
        // The handlers are called directly. Click plays boom by path and exit plays the manual
        // player's sound, two sources in all.
        byPath.OnPointerClick(new PointerEventData());
        byPlayer.OnPointerExit(new PointerEventData());
        Assert.Equal(2, Playing.Count());
        // With interactable off, the enter handler plays nothing and the count stays at two.
        selectable.interactable = false;
        byPath.OnPointerEnter(new PointerEventData());
        Assert.Equal(2, Playing.Count());
    }

    [Fact]
    public void SettingsWriteJsonAndCloneShallowly()
    {
        var settings = new AudioClipSettings { Name = "boom", Clip = boom, Volume = 0.5f };
        // ToString gives JSON whose Clip field is an object carrying a nonzero instanceID.
        var json = JsonDocument.Parse(settings.ToString()).RootElement;
        Assert.Equal("boom", json.GetProperty("Name").GetString());
        Assert.Equal(0.5, json.GetProperty("Volume").GetDouble());
        Assert.NotEqual(0, json.GetProperty("Clip").GetProperty("instanceID").GetInt32());
        // The clone is shallow: renaming it leaves the original's Name alone, but both hold the
        // same clip.
        var clone = (AudioClipSettings)settings.Clone();
        clone.Name = "copy";
        Assert.Equal("boom", settings.Name);
        Assert.Same(boom, clone.Clip);
        // A newly created settings asset starts with a non-null settings object.
        Assert.NotNull(ScriptableObject.CreateInstance<AudioClipSettingsObject>().Settings);
    }

    [Fact]
    public void StringsBecomeNonHuman()
    {
        // Lower case is applied, and here the space and the exclamation mark each become an
        // underscore.
        Assert.Equal("big_boom_", StringUtil.ConvertStringToNonHuman("Big Boom!"));
    }
}
