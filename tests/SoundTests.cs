/*
 * Checks AudioManager on an AudioSource whose clips are registered at Resources paths. Clip
 * registers a new clip at a path, so PlayBGM and PlaySound find it by its name under SoundEffect/.
 * The single test steps through music, sounds, the IsOpen setting and a delayed sound in order, so
 * each assertion depends on the calls before it.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class SoundTests
{
    static AudioClip Clip(string path)
    {
        AudioClip clip = new AudioClip();
        Resources.Register(path, clip);
        return clip;
    }

    // Clips come from Resources under SoundEffect/; the volume follows the inverted "IsOpen"
    // setting at each play; the music playing is not restarted; a missing sound plays nothing.
    [Fact]
    public void MusicAndSoundsPlayFromResourcesAtTheSettingsVolume()
    {
        World.Fresh();
        AudioSource audio = new GameObject("AudioManager").AddComponent<AudioSource>();
        AudioManager manager = audio.gameObject.AddComponent<AudioManager>();
        AudioClip music = Clip("SoundEffect/BGM_A"), other = Clip("SoundEffect/BGM_B"), click = Clip("SoundEffect/ButtonClick");

        manager.PlayBGM("BGM_A");
        Assert.Same(music, audio.clip);
        Assert.True(audio.loop && audio.isPlaying);
        // With IsOpen unset the volume is 0.75.
        Assert.Equal(0.75f, audio.volume);
        audio.Stop();
        // Asking for the clip already set does not restart it, even after it was stopped.
        manager.PlayBGM("BGM_A");
        Assert.False(audio.isPlaying);

        manager.PlaySound("ButtonClick");
        manager.PlaySound("Missing");
        PlayerPrefs.SetInt("IsOpen", 1);
        manager.PlaySound("ButtonClick");
        manager.PlayBGM("BGM_B");
        // The missing name adds no one-shot; the two clicks record volumes 0.75 and then 0, either
        // side of setting IsOpen to 1.
        Assert.Equal(new[] { new KeyValuePair<AudioClip, float>(click, 0.75f), new KeyValuePair<AudioClip, float>(click, 0f) }, audio.oneShots);
        Assert.Same(other, audio.clip);
        Assert.Equal(0f, audio.volume);

        // The second argument delays the sound: nothing has played at 0.45 s, and it has played by
        // 0.55 s.
        manager.PlaySound("ButtonClick", 0.5f);
        EngineLoop.Run(0.45f);
        Assert.Equal(2, audio.oneShots.Count);
        EngineLoop.Run(0.1f);
        Assert.Equal(3, audio.oneShots.Count);
    }
}
