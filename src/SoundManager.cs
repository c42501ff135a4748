using UnityEngine;

/// <summary>
/// Plays the sound effects through the AudioSource on its own object, reached through the static
/// Instance. SettingsManager switches that source on and off.
/// </summary>
public class SoundManager : MonoBehaviour
{
    public static SoundManager Instance;

    public AudioClip bossClip;
    public AudioClip chestClip;
    public AudioClip coinClip;
    public AudioClip critClip;
    public AudioClip deathClip;
    public AudioClip evilLaughClip;
    public AudioClip hitClip;
    public AudioClip prestigeClip;
    public AudioClip rewardClip;
    public AudioClip skill1Clip;
    public AudioClip skill2Clip;
    public AudioClip spawnClip;
    public AudioClip swordDrawClip;

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// GameManager's Start has loaded the saved settings by now. They are applied to both sources
    /// as SettingsManager does, and the music starts.
    /// </summary>
    void Start()
    {
        GetComponent<AudioSource>().enabled = GameManager.Instance.settingsSoundFx;
        MusicManager.Instance.GetComponent<AudioSource>().enabled = GameManager.Instance.settingsBgMusic;
        MusicManager.Instance.playMusic();
    }

    public void playBoss() { playSound(bossClip); }
    public void playChest() { playSound(chestClip); }
    public void playCoin() { playSound(coinClip); }
    public void playCrit() { playSound(critClip); }
    public void playDeath() { playSound(deathClip); }
    public void playEvilLaugh() { playSound(evilLaughClip); }
    public void playHit() { playSound(hitClip); }
    public void playPrestige() { playSound(prestigeClip); }
    public void playReward() { playSound(rewardClip); }
    public void playSkill1() { playSound(skill1Clip); }
    public void playSkill2() { playSound(skill2Clip); }
    public void playSpawn() { playSound(spawnClip); }
    public void playSwordDraw() { playSound(swordDrawClip); }

    /// <summary>
    /// The tutorial's mute only clears settingsSoundFx, so it is checked here as well.
    /// </summary>
    private void playSound(AudioClip clip)
    {
        if (GameManager.Instance.settingsSoundFx)
        {
            GetComponent<AudioSource>().PlayOneShot(clip);
        }
    }
}
