/*
 * Plays indexed UI sound clips through one persistent AudioSource. Awake keeps the first instance
 * across scene loads and destroys later copies. The static Play checks the Sound setting in
 * MUI_data, finds an instance if none is registered, and plays the chosen clip with its volume
 * scaled by the master level.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class MUI_Sound : MonoBehaviour
{
	[System.Serializable]
	public class SoundParameters
	{
		public AudioClip clip;
        public float volume;
        public float pitch;
	}
    public SoundParameters[] soundParam = null;

	private static MUI_Sound instance = null;
    /// <summary>
    /// Index into soundParam. Out-of-range values are ignored by Play.
    /// </summary>
    private int clipToPlay = -1;

    void Awake()
    {
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);
        instance = this;
    }
	private static void FindInstance()
	{
		if (instance)
		{
			return;
		}
		// Fallback for a Play call made before any instance has run Awake.
		MUI_Sound [] sounds = (MUI_Sound[])FindObjectsOfType(typeof(MUI_Sound));
		if (sounds.Length > 0)
		{
			instance = sounds[0];
		}
	}

    public static void Play(int clipIndex)
    {
        if (!MUI_data.Get((int)MUI_param.Sound))
        {
            return;
        }
        FindInstance();
        if (!instance)
		{
			return;
		}
        instance.clipToPlay = clipIndex;

        // All clips share one AudioSource, so a new sound replaces the one playing.
        instance.Play();
    }

    private void Play()
    {
        if (clipToPlay < 0 || clipToPlay >= soundParam.Length)
        {
            return;
        }
        AudioSource source = GetComponent<AudioSource>();
        source.clip = soundParam[clipToPlay].clip;
        // Example: a clip volume of 0.5 with a master level of 0.8 plays at 0.4.
        source.volume = soundParam[clipToPlay].volume * MUI_data.GetFloat((int)MUI_param.MasterSoundLevel);
        source.pitch = soundParam[clipToPlay].pitch;
        source.Play();
    }
}
