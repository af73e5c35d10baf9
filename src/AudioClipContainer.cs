using System.Linq;
using UnityEngine;

[CreateAssetMenu(menuName = "ScriptableObject/AudioClipContainer")]
public class AudioClipContainer : ScriptableObject
{
    public enum AudioType
    {
        judge,
        draw,
        tape_pull,
        tape_rip,
        tape_put,
        getGrid
    }

    [System.Serializable]
    public class AudioClipContent
    {
        public AudioType AudioType;
        public AudioClip AudioClip;
    }

    public AudioClipContent[] AudioClipContents;

    /// <summary>
    /// Returns the first match, or null when no entry has the audio type.
    /// </summary>
    public AudioClip GetAudioClip(AudioType audioType)
    {
        return AudioClipContents.ToList().FirstOrDefault(s => s.AudioType == audioType)?.AudioClip;
    }
}
