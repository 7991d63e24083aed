/*
 * Plays zombie sounds on request through static fields. Other code sets playPos and boss, then
 * play. A coroutine polls play every 0.1 seconds, moves this object to playPos and plays a random
 * normal or boss clip at master volume with slightly varied pitch. Until the clip plus a random
 * gap has passed, repeated requests only overwrite the statics, so the latest one wins.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class zombieSFX : MonoBehaviour
{
    public AudioClip[] sfx;
    public AudioClip[] sfxBoss;
    public MonsterScript monsterScript;
    [NonSerialized]
    public static bool play = false;
    [NonSerialized]
    public static bool boss = false;
    [NonSerialized]
    public static Vector3 playPos = Vector3.zero;
    private Transform listener;
    private AudioSource audioSrc;
    public GameObject zomb;

    public virtual void Awake()
    {
        audioSrc = GetComponent<AudioSource>();
    }

    public virtual void Start()
    {
        listener = transform.parent;
        // Unparented so its world position follows playPos only, not the parent's motion.
        transform.parent = null;
        StartCoroutine(PlayZombieSFX());
    }

    public virtual IEnumerator PlayZombieSFX()
    {
        if (sfx.Length < 1)
            yield break;
        while (true)
        {
            // While sound is off, play stays set, so the request plays once sound is enabled.
            if (play && MUI_data.Get((int)MUI_param.Sound))
            {
                play = false;
                transform.position = playPos;
                if (boss)
                    audioSrc.clip = sfxBoss[UnityEngine.Random.Range(0, sfxBoss.Length)];
                else
                    audioSrc.clip = sfx[UnityEngine.Random.Range(0, sfx.Length)];
                // Cleared after every sound, so each boss clip needs a fresh boss request.
                boss = false;
                audioSrc.volume = MUI_data.GetFloat((int)MUI_param.MasterSoundLevel);
                audioSrc.pitch = UnityEngine.Random.Range(0.9f, 1.1f);
                audioSrc.Play();
                yield return new WaitForSeconds(audioSrc.clip.length + UnityEngine.Random.Range(0.3f, 0.7f));
            }
            else
            {
                yield return new WaitForSeconds(0.1f);
            }
        }
    }
}
