/*
 * Plays background music as a chain. playMusic starts the clip at
 * GameManager.Instance.settingsOnSongNum, and a coroutine waits for the clip's length.
 * AudioFinished then picks a random index and calls playMusic again. The single Coroutine field
 * keeps at most one pending callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MusicManager : MonoBehaviour
{
    public static MusicManager Instance;

    public List<AudioClip> listMusic;
    /// <summary>
    /// Read with the same index as listMusic, so both lists need the same order and length.
    /// </summary>
    public List<string> listNames;
    public Text songNameText;
    public delegate void AudioCallback();
    Coroutine co;

    private void Awake()
    {
        Instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void playMusic()
    {
        // Stops any playing clip. A pending callback still fires later, but playMusic checks the
        // music setting again at that point.
        GetComponent<AudioSource>().Stop();

        if (GameManager.Instance.settingsBgMusic)
        {
            PlaySoundWithCallback(listMusic[GameManager.Instance.settingsOnSongNum], AudioFinished);
            songNameText.text = "当 前 进 行 ： \n" + listNames[GameManager.Instance.settingsOnSongNum];
        }
    }

    public void getNextSong()
    {
        // The integer overload of Random.Range excludes its upper bound, so indices run from 0 to
        // Count - 1, and the current song can be picked again.
        GameManager.Instance.settingsOnSongNum = Random.Range(0, listMusic.Count);
    }

    public void PlaySoundWithCallback(AudioClip clip, AudioCallback callback)
    {
        if (co != null) StopCoroutine(co);

        // PlayOneShot raises no end event, so the end of the clip is timed by the coroutine
        // instead.
        GetComponent<AudioSource>().PlayOneShot(clip, 0.75f);

        co = StartCoroutine(DelayedCallback(clip.length, callback));
    }
    IEnumerator DelayedCallback(float time, AudioCallback callback)
    {
        yield return new WaitForSeconds(time);
        callback();
    }
    void AudioFinished()
    {
        getNextSong();
        playMusic();
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
