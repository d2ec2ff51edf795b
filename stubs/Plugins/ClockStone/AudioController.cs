// Stands in for ClockStone Audio Toolkit: AudioController (its static API), AudioObject, AudioCategory,
// AudioItem, AudioSubItem. Plays nothing. Keeps the category volumes, the items added to categories,
// the current music (looping until stopped) and looping sounds; a one-shot sound ends at once.
// Any non-empty audio ID stands for one the unwritten scene's controller holds. The controller's own
// object (named AudioController, kept across scenes) is there once the game asks for music or a sound.
using System.Collections.Generic;
using UnityEngine;

public class AudioController
{
    private static readonly Dictionary<string, AudioCategory> _categories = new Dictionary<string, AudioCategory>();
    private static readonly Dictionary<string, AudioItem> _items = new Dictionary<string, AudioItem>();
    private static readonly List<AudioObject> _playing = new List<AudioObject>();
    private static AudioObject _currentMusic;
    private static GameObject _controllerObject;

    public static AudioObject Play(string audioID)
    {
        return Play(audioID, null, 1f, 0f, 0f);
    }

    public static AudioObject Play(string audioID, float volume, float delay = 0f, float startTime = 0f)
    {
        return Play(audioID, null, volume, delay, startTime);
    }

    /// <summary>
    /// parentObj and delay are never read, and volume is only stored: the toolkit plays the sound
    /// under parentObj after delay seconds, while this stub returns its object at once.
    /// </summary>
    public static AudioObject Play(string audioID, Transform parentObj, float volume, float delay = 0f, float startTime = 0f)
    {
        if (!IsValidAudioID(audioID))
        {
            return null;
        }
        AudioItem item = GetAudioItem(audioID);
        bool loops = item != null && item.Loop == AudioItem.LoopMode.On;
        return Start(new AudioObject(audioID, volume, startTime), loops);
    }

    public static AudioObject PlayMusic(string audioID)
    {
        return PlayMusic(audioID, 1f, 0f, 0f);
    }

    public static AudioObject PlayMusic(string audioID, float volume, float delay = 0f, float startTime = 0f)
    {
        StopMusic();
        if (!IsValidAudioID(audioID))
        {
            return null;
        }
        _currentMusic = Start(new AudioObject(audioID, volume, startTime), true);
        return _currentMusic;
    }

    public static AudioObject GetCurrentMusic()
    {
        Persist();
        return _currentMusic;
    }

    public static bool StopMusic()
    {
        return StopMusic(0f);
    }

    /// <summary>
    /// fadeOut is ignored, so the music stops at once instead of fading out over that many seconds.
    /// </summary>
    public static bool StopMusic(float fadeOut)
    {
        if (_currentMusic == null)
        {
            return false;
        }
        _currentMusic.Stop(fadeOut);
        return true;
    }

    public static bool Stop(string audioID)
    {
        return Stop(audioID, 0f);
    }

    /// <summary>
    /// fadeOutLength is ignored: each matching looping sound stops at once instead of fading out as
    /// in the toolkit.
    /// </summary>
    public static bool Stop(string audioID, float fadeOutLength)
    {
        List<AudioObject> found = _playing.FindAll(o => o.audioID == audioID);
        foreach (AudioObject o in found)
        {
            o.Stop(fadeOutLength);
        }
        return found.Count > 0;
    }

    public static void StopAll()
    {
        foreach (AudioObject o in new List<AudioObject>(_playing))
        {
            o.Stop(0f);
        }
    }

    public static bool IsPlaying(string audioID)
    {
        return _playing.Exists(o => o.audioID == audioID);
    }

    public static bool IsValidAudioID(string audioID)
    {
        return !string.IsNullOrEmpty(audioID);
    }

    // The item added under this ID, or null when no clip data is kept for it.
    public static AudioItem GetAudioItem(string audioID)
    {
        AudioItem item;
        _items.TryGetValue(audioID ?? "", out item);
        return item;
    }

    public static AudioItem AddToCategory(AudioCategory category, AudioClip audioClip, string audioID)
    {
        AudioItem item = new AudioItem();
        item.Name = audioID;
        item.category = category;
        item.subItems = new AudioSubItem[] { new AudioSubItem() };
        item.subItems[0].Clip = audioClip;
        item.subItems[0].item = item;
        category.AudioItems.Add(item);
        _items[audioID] = item;
        return item;
    }

    public static AudioCategory GetCategory(string name)
    {
        AudioCategory category;
        if (!_categories.TryGetValue(name, out category))
        {
            category = new AudioCategory();
            category.Name = name;
            _categories[name] = category;
        }
        return category;
    }

    public static void SetCategoryVolume(string name, float volume)
    {
        GetCategory(name).Volume = volume;
    }

    private static void Persist()
    {
        if (_controllerObject == null)
        {
            _controllerObject = new GameObject("AudioController");
            Object.DontDestroyOnLoad(_controllerObject);
        }
    }

    private static AudioObject Start(AudioObject audioObject, bool loops)
    {
        Persist();
        if (loops)
        {
            _playing.Add(audioObject);
        }
        return audioObject;
    }

    internal static bool IsKept(AudioObject audioObject)
    {
        return _playing.Contains(audioObject);
    }

    internal static void Stopped(AudioObject audioObject)
    {
        _playing.Remove(audioObject);
        if (_currentMusic == audioObject)
        {
            _currentMusic = null;
        }
    }
}

public class AudioObject
{
    public readonly string audioID;
    public float volume;
    public float audioTime;

    internal AudioObject(string audioID, float volume, float startTime)
    {
        this.audioID = audioID;
        this.volume = volume;
        audioTime = startTime;
    }

    public bool IsPlaying()
    {
        return AudioController.IsKept(this);
    }

    public void Stop(float fadeOutLength)
    {
        AudioController.Stopped(this);
    }

    public void DestroyAudioObject()
    {
        AudioController.Stopped(this);
    }
}

public class AudioCategory
{
    public string Name;
    public float Volume = 1f;
    public readonly List<AudioItem> AudioItems = new List<AudioItem>();
}

public class AudioItem
{
    public enum LoopMode
    {
        Off,
        On
    }

    public string Name;
    public LoopMode Loop = LoopMode.Off;
    public AudioCategory category;
    public AudioSubItem[] subItems;
}

public class AudioSubItem
{
    public AudioClip Clip;
    public AudioItem item;
}
