/*
 * Keeps the game's music and sound-effect volumes, each either full or muted, saved in PlayerPrefs
 * and applied to the AudioSources set in the inspector. The first instance to run Start loads the
 * saved flags, applies them and becomes the one GetInstance returns. Collision sounds are played
 * by cloning a source, placing the clone at the contact point and destroying it once its clip has
 * had time to finish.
 */
using UnityEngine;
using System.Collections;

public class AudioManager : MonoBehaviour {
    const string MUSIC_VOLUME = "music-volume", SOUND_VOLUME = "sound-volume";
    public AudioSource letterCollision, tableCollision, menuInteraction, music;

    bool men;
    public bool MusicEnabled
    {
        get { return men; }
        set {
            men = value;
            if (men)
                music.volume = 1.0f;
            else
                music.volume = 0.0f;
            // Saved at once as 1 or 0, so the choice survives a restart; Start reads it back with
            // 1 as the default.
            PlayerPrefs.SetInt(MUSIC_VOLUME, men ? 1 : 0);
            PlayerPrefs.Save();
        }
    }

    bool sen;
    public bool SoundEnabled
    {
        get { return sen; }
        set 
        {
            sen = value;
            if (sen)
            {
                menuInteraction.volume = letterCollision.volume = tableCollision.volume = 1.0f;
            }
            else
            {
                menuInteraction.volume = letterCollision.volume = tableCollision.volume = 0.0f;
            }
            PlayerPrefs.SetInt(SOUND_VOLUME, sen ? 1 : 0);
            PlayerPrefs.Save();
        }
    }

    // Use this for initialization
	void Start () {
        // Only the first instance loads the settings and registers; later ones keep their
        // inspector volumes and are not returned by GetInstance.
        if (instance == null)
        {
            men = PlayerPrefs.GetInt(MUSIC_VOLUME, 1) == 1;
            sen = PlayerPrefs.GetInt(SOUND_VOLUME, 1) == 1;

            if (men)
                music.volume = 1.0f;
            else
                music.volume = 0.0f;

            if (sen)
            {
                menuInteraction.volume = letterCollision.volume = tableCollision.volume = 1.0f;
            }
            else
            {
                menuInteraction.volume = letterCollision.volume = tableCollision.volume = 0.0f;
            }

            instance = this;
        }
	}

    static AudioManager instance;
    public static AudioManager GetInstance()
    {
        return instance;
    }
	
    public void PlayLetterCollision(Vector3 pos)
    {
        AudioSource tmp = Instantiate(letterCollision) as AudioSource;
        tmp.transform.position = pos;
        tmp.Play();
        StartCoroutine(DestroyTempSource(tmp));
    }

    public void PlayTableCollision(Vector3 pos)
    {
        AudioSource tmp = Instantiate(tableCollision) as AudioSource;
        tmp.transform.position = pos;
        tmp.Play();
        StartCoroutine(DestroyTempSource(tmp));
    }

    IEnumerator DestroyTempSource(AudioSource tmp)
    {
        yield return new WaitForSeconds(tmp.clip.length);
        Destroy(tmp.gameObject);
    }
}
