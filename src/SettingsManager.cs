/*
 * Keeps the settings panel in step with the flags stored on GameManager.Instance. updateTable
 * shows one checkmark per setting and the purchase button suited to the platform. Every click
 * handler flips a flag, switches the matching audio source where there is one, then calls
 * updateTable. updateTable also writes the current song name to MusicManager's label. Update
 * watches the permanent double-speed purchase flag so the panel refreshes when that flag changes
 * outside these handlers.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsManager : MonoBehaviour
{
    [Header("Public References")]
    public GameObject gameSpeedIapButtonKong;
    public GameObject gameSpeedIapButtonMobile;
    public GameObject gameSpeedCheck;
    /// <summary>
    /// Snapshot of iap2xGameSpeed taken at the end of updateTable; Update compares against it to
    /// notice a purchase that completes later.
    /// </summary>
    private bool savedSetting2xSpeed;
    public GameObject particlesCheck;
    public GameObject barsCheck;
    public GameObject textCheck;
    public GameObject scientificCheck;
    public GameObject soundCheck;
    public GameObject musicCheck;

    // Start is called before the first frame update
    void Start()
    {
        // Start and OnEnable both refresh; on first activation OnEnable runs before Start, so the
        // table is filled twice.
        updateTable();
    }

    void OnEnable()
    {
        updateTable();
    }

    public void updateTable()
    {
        // Either the permanent or the temporary double-speed flag hides both purchase buttons;
        // otherwise WebGL gets one button and every other platform gets the other.
        if (GameManager.Instance.iap2xGameSpeed || GameManager.Instance.iap2xGameSpeedTemp)
        {
            gameSpeedIapButtonKong.SetActive(false);
            gameSpeedIapButtonMobile.SetActive(false);
        }
        else
        {
            if (Application.platform == RuntimePlatform.WebGLPlayer)
            {
                gameSpeedIapButtonKong.SetActive(true);
                gameSpeedIapButtonMobile.SetActive(false);
            }
            else
            {
                gameSpeedIapButtonKong.SetActive(false);
                gameSpeedIapButtonMobile.SetActive(true);
            }
        }


        if (GameManager.Instance.settings2xGameSpeed)
        {
            gameSpeedCheck.SetActive(true);
        }
        else
        {
            gameSpeedCheck.SetActive(false);
        }

        if (GameManager.Instance.settingsParticleEffects)
        {
            particlesCheck.SetActive(true);
        }
        else
        {
            particlesCheck.SetActive(false);
        }

        if (GameManager.Instance.settingsHpManaBars)
        {
            barsCheck.SetActive(true);
        }
        else
        {
            barsCheck.SetActive(false);
        }

        if (GameManager.Instance.settingsCombatTexts)
        {
            textCheck.SetActive(true);
        }
        else
        {
            textCheck.SetActive(false);
        }

        if (GameManager.Instance.settingScientificNotation)
        {
            scientificCheck.SetActive(true);
        }
        else
        {
            scientificCheck.SetActive(false);
        }

        if (GameManager.Instance.settingsSoundFx)
        {
            soundCheck.SetActive(true);
        }
        else
        {
            soundCheck.SetActive(false);
        }

        if (GameManager.Instance.settingsBgMusic)
        {
            musicCheck.SetActive(true);
            // settingsOnSongNum indexes MusicManager.listNames, so it must stay within that list;
            // with music off the label shows the none text instead.
            MusicManager.Instance.songNameText.text = "当 前 进 行 ： \n" + MusicManager.Instance.listNames[GameManager.Instance.settingsOnSongNum];
        }
        else
        {
            musicCheck.SetActive(false);
            MusicManager.Instance.songNameText.text = "当 前 进 行 ： \n无 ";
        }

        // Taken last so Update sees a match and stops refreshing until the flag changes again.
        savedSetting2xSpeed = GameManager.Instance.iap2xGameSpeed;
    }

    public void clicked2xIap()
    {
        // Starts the purchase through the manager for the current platform; the refresh right
        // after may still see the old flag, in which case Update refreshes once iap2xGameSpeed
        // flips.
        if (Application.platform == RuntimePlatform.WebGLPlayer)
        {
            IAPManagerKong.Instance.buy2xGameSpeed();
        }
        else
        {
            IAPManagerMobile.Instance.clickedBuyProductButton("idlehd.2xspeed");
        }
        updateTable();
    }

    public void clickedSettingGameSpeed()
    {
        if (GameManager.Instance.settings2xGameSpeed)
        {
            GameManager.Instance.settings2xGameSpeed = false;
        }
        else
        {
            GameManager.Instance.settings2xGameSpeed = true;
        }
        updateTable();
    }

    public void clickedFarm()
    {
        if (GameManager.Instance.isFarmingWave)
        {
            GameManager.Instance.isFarmingWave = false;
        }
        else
        {
            GameManager.Instance.isFarmingWave = true;
        }
        updateTable();
    }

    public void clickedSettingParticleEffects()
    {
        GameManager.Instance.settingsParticleEffects = !GameManager.Instance.settingsParticleEffects;
        updateTable();
    }

    public void clickedHpManaBars()
    {
        GameManager.Instance.settingsHpManaBars = !GameManager.Instance.settingsHpManaBars;
        updateTable();
    }

    public void clickedSettingCombatTexts()
    {
        GameManager.Instance.settingsCombatTexts = !GameManager.Instance.settingsCombatTexts;
        updateTable();
    }

    public void clickedSettingScientific()
    {
        if (GameManager.Instance.settingScientificNotation)
        {
            GameManager.Instance.settingScientificNotation = false;
        }
        else
        {
            GameManager.Instance.settingScientificNotation = true;
        }
        updateTable();
    }

    public void clickedSettingBgMusic()
    {
        // Turning music on re-enables the AudioSource and calls playMusic; turning it off only
        // disables the component.
        if (GameManager.Instance.settingsBgMusic)
        {
            GameManager.Instance.settingsBgMusic = false;
            MusicManager.Instance.GetComponent<AudioSource>().enabled = false;
        }
        else
        {
            GameManager.Instance.settingsBgMusic = true;
            MusicManager.Instance.GetComponent<AudioSource>().enabled = true;
            MusicManager.Instance.playMusic();
        }
        updateTable();
    }

    public void clickedSettingSoundFx()
    {
        // Sound effects are switched by enabling or disabling SoundManager's AudioSource, with no
        // playback call when turning them on.
        if (GameManager.Instance.settingsSoundFx)
        {
            GameManager.Instance.settingsSoundFx = false;
            SoundManager.Instance.GetComponent<AudioSource>().enabled = false;
        }
        else
        {
            GameManager.Instance.settingsSoundFx = true;
            SoundManager.Instance.GetComponent<AudioSource>().enabled = true;
        }
        updateTable();
    }

    public void clickedNextMusicButton()
    {
        // Skipping to the next song also forces music on, so the source is enabled before the next
        // song is chosen and played.
        GameManager.Instance.settingsBgMusic = true;
        MusicManager.Instance.GetComponent<AudioSource>().enabled = true;
        MusicManager.Instance.getNextSong();
        MusicManager.Instance.playMusic();
        updateTable();
    }

    // Update is called once per frame
    void Update()
    {
        // Only the permanent flag is compared; it triggers a refresh when it changes after the
        // last updateTable.
        if (savedSetting2xSpeed != GameManager.Instance.iap2xGameSpeed)
        {
            updateTable();
        }
    }
}
