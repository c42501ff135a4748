/*
 * Saves and restores the whole game as one blob. GameManager and each hero, academia and
 * achievement entry write a string into a public field here. This component is then turned into
 * JSON, compressed with CLZF2, Base64-encoded and stored as UserData1: in PlayerPrefs, and also on
 * PlayFab for a connected WebGL build. loadData reverses those steps, overwrites the fields and
 * starts the loading scene, and loadGameData later hands each field back to its owner. A
 * ten-second timer drops unforced saves, and each time it runs out it forces another save.
 */
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;

[System.Serializable]

public class DataManager : MonoBehaviour
{
    //Pointer to self
    public static DataManager Instance;

    //Data Strings to be converted to Save in PlayerPrefs
    public string GameManagerData;
    /// <summary>
    /// Each field holds one owner's saveData string: HeroNData belongs to heroList[N-1],
    /// AcademiaNData to listAcademia[N-1] and AchievementNData to listAch[N-1]. saveData and
    /// loadGameData must keep the same mapping. As public instance fields, these strings make up
    /// the JSON that is saved and loaded.
    /// </summary>
    public string Hero1Data;
    public string Hero2Data;
    public string Hero3Data;
    public string Hero4Data;
    public string Hero5Data;
    public string Hero6Data;
    public string Hero7Data;
    public string Hero8Data;
    public string Hero9Data;
    public string Hero10Data;
    public string Hero11Data;
    public string Hero12Data;
    public string Hero13Data;
    public string Hero14Data;
    public string Hero15Data;
    public string Hero16Data;
    public string Hero17Data;
    public string Hero18Data;
    public string Hero19Data;
    public string Hero20Data;
    public string Hero21Data;
    public string Hero22Data;
    public string Hero23Data;
    public string Hero24Data;
    public string Hero25Data;
    public string Hero26Data;
    public string Hero27Data;
    public string Hero28Data;
    public string Hero29Data;
    public string Hero30Data;
    public string Hero31Data;
    public string Hero32Data;
    public string Hero33Data;
    public string Hero34Data;
    public string Hero35Data;
    public string Academia1Data;
    public string Academia2Data;
    public string Academia3Data;
    public string Academia4Data;
    public string Academia5Data;
    public string Academia6Data;
    public string Achievement1Data;
    public string Achievement2Data;
    public string Achievement3Data;
    public string Achievement4Data;
    public string Achievement5Data;
    public string Achievement6Data;
    public string Achievement7Data;
    public string Achievement8Data;
    public string Achievement9Data;
    public string Achievement10Data;
    public string Achievement11Data;
    public string Achievement12Data;
    public string Achievement13Data;
    public string Achievement14Data;
    public string Achievement15Data;
    public string Achievement16Data;
    public string Achievement17Data;
    public string Achievement18Data;
    public string Achievement19Data;
    public string Achievement20Data;
    public string Achievement21Data;
    public string Achievement22Data;
    public string Achievement23Data;
    public string Achievement24Data;
    public string Achievement25Data;
    public string Achievement26Data;

    //Save Handling
    private float waitSaveTimer;

    /// <summary>
    /// Only one DataManager is kept across scenes. The first instance registers itself and survives
    /// scene loads. A later copy destroys its own object and returns before the persistence and
    /// settings below.
    /// </summary>
    void Awake()
    {
        if (Instance == null)
        {
            //Create Singleton
            DataManager.Instance = this;
        }
        else if (Instance != this)
        {
            //Destroy Copies of Self
            Destroy(gameObject);
            return;
        }

        //We don't want this to get destroyed if sceen changes
        DontDestroyOnLoad(gameObject);

        //Give name for easier debug
        gameObject.name = "DataManager";

        // Caps the frame rate at 30 and stops the screen from dimming while the game runs.
        Application.targetFrameRate = 30;
        Screen.sleepTimeout = UnityEngine.SleepTimeout.NeverSleep;
    }    

    void Start()
    {

    }

    //LOAD
    public void loadData()
    {
        Debug.Log("try to load user data");

        string loadUserData1 = string.Empty;
        string loadUserData2 = string.Empty;

        // WebGL loads from PlayFab and every other platform loads from PlayerPrefs. A WebGL build
        // not connected to PlayFab reaches neither branch, so startLoadingScene is not called
        // here.
        if (Application.platform == RuntimePlatform.WebGLPlayer)
        {
            if (LoginManager.Instance.isConnectedPlayfab == true)
            {
                //LOAD FROM PLAYFAB
                var request = new GetUserDataRequest()
                {
                    PlayFabId = LoginManager.Instance.playFabID,
                    Keys = null
                };
                // The PlayFab call returns at once, and the rest of the load happens in these
                // callbacks. With Keys null, all of the player's data comes back, and only
                // UserData1 and UserData2 are picked out of it.
                PlayFabClientAPI.GetUserData(request, (result) =>
                {
                    Debug.Log("successfully loaded user data from server");

                    //get data from server and save
                    foreach (var eachData in result.Data)
                    {
                        if (eachData.Key == "UserData1")
                        {
                            // Each entry's UserDataRecord holds the stored text in its Value; a
                            // key that is absent leaves its part empty.
                            loadUserData1 = eachData.Value.Value;
                        }
                        else if (eachData.Key == "UserData2")
                        {
                            loadUserData2 = eachData.Value.Value;
                        }
                    }

                    //combine both parts
                    int lenth1 = loadUserData1.Length;
                    int lenth2 = loadUserData2.Length;
                    string combineString = string.Empty;

                    // Saves put everything in UserData1 and leave UserData2 empty, so the second
                    // part is dropped when the first is over 500 characters longer. Lengths 2000
                    // and 0 give 2000 > 500, so part 1 is used alone. Lengths 300 and 200 give
                    // 100, so both parts are joined.
                    if (lenth1 - lenth2 > 500)
                    {
                        combineString = loadUserData1;
                    }
                    else
                    {
                        combineString = loadUserData1 + loadUserData2;
                    }

                    //convert back into json and load
                    string userDataLoaded = string.Empty;

                    if (combineString != string.Empty)
                    {
                        // Reverses the save encoding: Base64 to bytes, CLZF2 decompression, then
                        // ASCII text. Skipped when both parts are empty.
                        byte[] bytes = System.Convert.FromBase64String(combineString);
                        byte[] result2 = CLZF2.Decompress(bytes);
                        userDataLoaded = System.Text.Encoding.ASCII.GetString(result2);
                    }
                    // The JSON overwrites only the fields it contains; any field it lacks keeps
                    // its current value.
                    JsonUtility.FromJsonOverwrite(userDataLoaded, this);

                    // The loading scene starts only after the fields hold the loaded strings.
                    IntroManager.Instance.startLoadingScene();
                }, (error) =>
                {
                    Debug.Log("failed to load user data from server");

                    // On failure the PlayFab panel is shown and no scene load is started.
                    LoginManager.Instance.playfabPanel.SetActive(true);
                });
            }
        }
        else
        {
            Debug.Log("successfully loaded user data locally");

            //LOAD FROM PLAYERPREFS
            loadUserData1 = PlayerPrefs.GetString("UserData1", string.Empty);
            loadUserData2 = PlayerPrefs.GetString("UserData2", string.Empty);

            //combine both parts
            int lenth1 = loadUserData1.Length;
            int lenth2 = loadUserData2.Length;
            string combineString = string.Empty;

            if (lenth1 - lenth2 > 500)
            {
                combineString = loadUserData1;
            }
            else
            {
                combineString = loadUserData1 + loadUserData2;
            }

            //convert back into json and load
            string userDataLoaded = string.Empty;

            if (combineString != string.Empty)
            {
                byte[] bytes = System.Convert.FromBase64String(combineString);
                byte[] result = CLZF2.Decompress(bytes);
                userDataLoaded = System.Text.Encoding.ASCII.GetString(result);
            }
            JsonUtility.FromJsonOverwrite(userDataLoaded, this);

            // The local path finishes synchronously, so the scene starts within this call.
            IntroManager.Instance.startLoadingScene();
        }
    }

    //LOAD INTO GAME SCENE
    /// <summary>
    /// Mirrors saveData. GameManager's Start calls it once all Awakes have run and before the other
    /// Starts read the data: GameManager first (it clears activeHeroes), then academia (hero hp
    /// reads it), heroes in list order (an active hero takes the next formation slot), achievements.
    /// </summary>
    public void loadGameData()
    {
        GameManager.Instance.loadData();
        AcademiaManager.Instance.listAcademia[0].loadData(Academia1Data);
        AcademiaManager.Instance.listAcademia[1].loadData(Academia2Data);
        AcademiaManager.Instance.listAcademia[2].loadData(Academia3Data);
        AcademiaManager.Instance.listAcademia[3].loadData(Academia4Data);
        AcademiaManager.Instance.listAcademia[4].loadData(Academia5Data);
        AcademiaManager.Instance.listAcademia[5].loadData(Academia6Data);
        // Hero, academia and achievement lists are indexed one below their field numbers. Changing
        // how many entries exist means changing the fields, this method and saveData together.
        HeroManager.Instance.heroList[0].loadData(Hero1Data);
        HeroManager.Instance.heroList[1].loadData(Hero2Data);
        HeroManager.Instance.heroList[2].loadData(Hero3Data);
        HeroManager.Instance.heroList[3].loadData(Hero4Data);
        HeroManager.Instance.heroList[4].loadData(Hero5Data);
        HeroManager.Instance.heroList[5].loadData(Hero6Data);
        HeroManager.Instance.heroList[6].loadData(Hero7Data);
        HeroManager.Instance.heroList[7].loadData(Hero8Data);
        HeroManager.Instance.heroList[8].loadData(Hero9Data);
        HeroManager.Instance.heroList[9].loadData(Hero10Data);
        HeroManager.Instance.heroList[10].loadData(Hero11Data);
        HeroManager.Instance.heroList[11].loadData(Hero12Data);
        HeroManager.Instance.heroList[12].loadData(Hero13Data);
        HeroManager.Instance.heroList[13].loadData(Hero14Data);
        HeroManager.Instance.heroList[14].loadData(Hero15Data);
        HeroManager.Instance.heroList[15].loadData(Hero16Data);
        HeroManager.Instance.heroList[16].loadData(Hero17Data);
        HeroManager.Instance.heroList[17].loadData(Hero18Data);
        HeroManager.Instance.heroList[18].loadData(Hero19Data);
        HeroManager.Instance.heroList[19].loadData(Hero20Data);
        HeroManager.Instance.heroList[20].loadData(Hero21Data);
        HeroManager.Instance.heroList[21].loadData(Hero22Data);
        HeroManager.Instance.heroList[22].loadData(Hero23Data);
        HeroManager.Instance.heroList[23].loadData(Hero24Data);
        HeroManager.Instance.heroList[24].loadData(Hero25Data);
        HeroManager.Instance.heroList[25].loadData(Hero26Data);
        HeroManager.Instance.heroList[26].loadData(Hero27Data);
        HeroManager.Instance.heroList[27].loadData(Hero28Data);
        HeroManager.Instance.heroList[28].loadData(Hero29Data);
        HeroManager.Instance.heroList[29].loadData(Hero30Data);
        HeroManager.Instance.heroList[30].loadData(Hero31Data);
        HeroManager.Instance.heroList[31].loadData(Hero32Data);
        HeroManager.Instance.heroList[32].loadData(Hero33Data);
        HeroManager.Instance.heroList[33].loadData(Hero34Data);
        HeroManager.Instance.heroList[34].loadData(Hero35Data);
        AchievementManager.Instance.listAch[0].loadData(Achievement1Data);
        AchievementManager.Instance.listAch[1].loadData(Achievement2Data);
        AchievementManager.Instance.listAch[2].loadData(Achievement3Data);
        AchievementManager.Instance.listAch[3].loadData(Achievement4Data);
        AchievementManager.Instance.listAch[4].loadData(Achievement5Data);
        AchievementManager.Instance.listAch[5].loadData(Achievement6Data);
        AchievementManager.Instance.listAch[6].loadData(Achievement7Data);
        AchievementManager.Instance.listAch[7].loadData(Achievement8Data);
        AchievementManager.Instance.listAch[8].loadData(Achievement9Data);
        AchievementManager.Instance.listAch[9].loadData(Achievement10Data);
        AchievementManager.Instance.listAch[10].loadData(Achievement11Data);
        AchievementManager.Instance.listAch[11].loadData(Achievement12Data);
        AchievementManager.Instance.listAch[12].loadData(Achievement13Data);
        AchievementManager.Instance.listAch[13].loadData(Achievement14Data);
        AchievementManager.Instance.listAch[14].loadData(Achievement15Data);
        AchievementManager.Instance.listAch[15].loadData(Achievement16Data);
        AchievementManager.Instance.listAch[16].loadData(Achievement17Data);
        AchievementManager.Instance.listAch[17].loadData(Achievement18Data);
        AchievementManager.Instance.listAch[18].loadData(Achievement19Data);
        AchievementManager.Instance.listAch[19].loadData(Achievement20Data);
        AchievementManager.Instance.listAch[20].loadData(Achievement21Data);
        AchievementManager.Instance.listAch[21].loadData(Achievement22Data);
        AchievementManager.Instance.listAch[22].loadData(Achievement23Data);
        AchievementManager.Instance.listAch[23].loadData(Achievement24Data);
        AchievementManager.Instance.listAch[24].loadData(Achievement25Data);
        AchievementManager.Instance.listAch[25].loadData(Achievement26Data);
    }

    //SAVE
    public void saveData(bool forceSave)
    {
        // Nothing is saved until the tutorial is done, and the timer is not touched. With the
        // timer at 0, the periodic save in Update stops as well.
        if (GameManager.Instance.doneTutorial == false)
        {
            return;
        }

        // An unforced call within the window is logged and dropped, not queued; a forced call
        // skips this check. For example, a save at 0 s sets the timer to 10, and an unforced call
        // at 3 s finds about 7 left and returns. At about 10 s, Update forces the next save.
        if (waitSaveTimer > 0 && forceSave == false)
        {
            Debug.Log("saving too often... waiting... " + waitSaveTimer.ToString("f2"));
            return;
        }
        else
        {
            // Every save that gets this far, forced or not, restarts the ten-second window.
            waitSaveTimer = 10;
        }

        Debug.Log("try to save user data");

        //Update Data Strings
        GameManagerData = GameManager.Instance.saveData();
        Hero1Data = HeroManager.Instance.heroList[0].saveData();
        Hero2Data = HeroManager.Instance.heroList[1].saveData();
        Hero3Data = HeroManager.Instance.heroList[2].saveData();
        Hero4Data = HeroManager.Instance.heroList[3].saveData();
        Hero5Data = HeroManager.Instance.heroList[4].saveData();
        Hero6Data = HeroManager.Instance.heroList[5].saveData();
        Hero7Data = HeroManager.Instance.heroList[6].saveData();
        Hero8Data = HeroManager.Instance.heroList[7].saveData();
        Hero9Data = HeroManager.Instance.heroList[8].saveData();
        Hero10Data = HeroManager.Instance.heroList[9].saveData();
        Hero11Data = HeroManager.Instance.heroList[10].saveData();
        Hero12Data = HeroManager.Instance.heroList[11].saveData();
        Hero13Data = HeroManager.Instance.heroList[12].saveData();
        Hero14Data = HeroManager.Instance.heroList[13].saveData();
        Hero15Data = HeroManager.Instance.heroList[14].saveData();
        Hero16Data = HeroManager.Instance.heroList[15].saveData();
        Hero17Data = HeroManager.Instance.heroList[16].saveData();
        Hero18Data = HeroManager.Instance.heroList[17].saveData();
        Hero19Data = HeroManager.Instance.heroList[18].saveData();
        Hero20Data = HeroManager.Instance.heroList[19].saveData();
        Hero21Data = HeroManager.Instance.heroList[20].saveData();
        Hero22Data = HeroManager.Instance.heroList[21].saveData();
        Hero23Data = HeroManager.Instance.heroList[22].saveData();
        Hero24Data = HeroManager.Instance.heroList[23].saveData();
        Hero25Data = HeroManager.Instance.heroList[24].saveData();
        Hero26Data = HeroManager.Instance.heroList[25].saveData();
        Hero27Data = HeroManager.Instance.heroList[26].saveData();
        Hero28Data = HeroManager.Instance.heroList[27].saveData();
        Hero29Data = HeroManager.Instance.heroList[28].saveData();
        Hero30Data = HeroManager.Instance.heroList[29].saveData();
        Hero31Data = HeroManager.Instance.heroList[30].saveData();
        Hero32Data = HeroManager.Instance.heroList[31].saveData();
        Hero33Data = HeroManager.Instance.heroList[32].saveData();
        Hero34Data = HeroManager.Instance.heroList[33].saveData();
        Hero35Data = HeroManager.Instance.heroList[34].saveData();
        Academia1Data = AcademiaManager.Instance.listAcademia[0].saveData();
        Academia2Data = AcademiaManager.Instance.listAcademia[1].saveData();
        Academia3Data = AcademiaManager.Instance.listAcademia[2].saveData();
        Academia4Data = AcademiaManager.Instance.listAcademia[3].saveData();
        Academia5Data = AcademiaManager.Instance.listAcademia[4].saveData();
        Academia6Data = AcademiaManager.Instance.listAcademia[5].saveData();
        Achievement1Data = AchievementManager.Instance.listAch[0].saveData();
        Achievement2Data = AchievementManager.Instance.listAch[1].saveData();
        Achievement3Data = AchievementManager.Instance.listAch[2].saveData();
        Achievement4Data = AchievementManager.Instance.listAch[3].saveData();
        Achievement5Data = AchievementManager.Instance.listAch[4].saveData();
        Achievement6Data = AchievementManager.Instance.listAch[5].saveData();
        Achievement7Data = AchievementManager.Instance.listAch[6].saveData();
        Achievement8Data = AchievementManager.Instance.listAch[7].saveData();
        Achievement9Data = AchievementManager.Instance.listAch[8].saveData();
        Achievement10Data = AchievementManager.Instance.listAch[9].saveData();
        Achievement11Data = AchievementManager.Instance.listAch[10].saveData();
        Achievement12Data = AchievementManager.Instance.listAch[11].saveData();
        Achievement13Data = AchievementManager.Instance.listAch[12].saveData();
        Achievement14Data = AchievementManager.Instance.listAch[13].saveData();
        Achievement15Data = AchievementManager.Instance.listAch[14].saveData();
        Achievement16Data = AchievementManager.Instance.listAch[15].saveData();
        Achievement17Data = AchievementManager.Instance.listAch[16].saveData();
        Achievement18Data = AchievementManager.Instance.listAch[17].saveData();
        Achievement19Data = AchievementManager.Instance.listAch[18].saveData();
        Achievement20Data = AchievementManager.Instance.listAch[19].saveData();
        Achievement21Data = AchievementManager.Instance.listAch[20].saveData();
        Achievement22Data = AchievementManager.Instance.listAch[21].saveData();
        Achievement23Data = AchievementManager.Instance.listAch[22].saveData();
        Achievement24Data = AchievementManager.Instance.listAch[23].saveData();
        Achievement25Data = AchievementManager.Instance.listAch[24].saveData();
        Achievement26Data = AchievementManager.Instance.listAch[25].saveData();

        //convert to Binary
        string jsonString = JsonUtility.ToJson(this);
        byte[] bytesToCompress = System.Text.Encoding.ASCII.GetBytes(jsonString);
        byte[] compressed = CLZF2.Compress(bytesToCompress);
        var binaryData = System.Convert.ToBase64String(compressed);
        int binaryLength = binaryData.Length;

        //convert data to antiban
        string antibanData = "2xSpeed:" + GameManager.Instance.iap2xGameSpeed + "//IAPGems:" + GameManager.Instance.amtBoughtFromIAPs + "//CurrGems:" + GameManager.Instance.gemsAmt + "//ComboBoost:" + GameManager.Instance.iap3xComboBonus + "//DpsHpBoost:" + GameManager.Instance.iap3xDpsHpBonus + "//TimePlayed:" + AchievementManager.Instance.listAch[0].currAmt + "//NumPrestiges:" + AchievementManager.Instance.listAch[2].currAmt;

        //SAVE TO PLAYFAB
        if (Application.platform == RuntimePlatform.WebGLPlayer && LoginManager.Instance.isConnectedPlayfab == true)
        {
            var request2 = new UpdateUserDataRequest
            {
                Permission = UserDataPermission.Public,
                Data = new System.Collections.Generic.Dictionary<string, string>()
                    {
                        {"UserData1", binaryData},
                        {"UserData2", string.Empty},
                        {"AntiBan_Data", antibanData},
                    }
            };

            PlayFabClientAPI.UpdateUserData(request2, (result) =>
            {
                Debug.Log("successfully saved user data to server");

            }, (error) =>
            {
                Debug.Log("failed to save user data to server / code = " + error.Error);

                //try to reconnect
                if ((int)error.Error == 1328 ||
                    (int)error.Error == 1074 ||
                    (int)error.Error == 1100)
                {
                    LoginManager.Instance.tryLogInPlayFab();
                }

            });
        }
        else if (LoginManager.Instance.isConnectedPlayfab == true)
        {
            var request2 = new UpdateUserDataRequest
            {
                Permission = UserDataPermission.Public,
                Data = new System.Collections.Generic.Dictionary<string, string>()
                    {
                        {"AntiBan_Data", antibanData},
                    }
            };

            PlayFabClientAPI.UpdateUserData(request2, (result) =>
            {
                Debug.Log("successfully saved user data to server");

            }, (error) =>
            {
                Debug.Log("failed to save user data to server / code = " + error.Error);

                //try to reconnect
                if ((int)error.Error == 1328 ||
                    (int)error.Error == 1074 ||
                    (int)error.Error == 1100)
                {
                    LoginManager.Instance.tryLogInPlayFab();
                }

            });
        }

        //SAVE TO PLAYERPREFS
        Debug.Log("successfully saved user data locally");
        // Each save that passes the checks above writes the blob locally, WebGL included.
        // UserData2 is emptied to match the single-part format.
        PlayerPrefs.SetString("UserData1", binaryData);
        PlayerPrefs.SetString("UserData2", string.Empty);
        // Flushes PlayerPrefs to storage now instead of waiting for the application to quit.
        PlayerPrefs.Save();

        //SAVE TO KONGREGATE
        if (Application.platform == RuntimePlatform.WebGLPlayer && LoginManager.Instance.PlayerLoggedIntoKongregate == true)
        {
            Application.ExternalCall("kongregate.stats.submit", "最 高 几 率 ", GameManager.Instance.statHighestWave);
            Application.ExternalCall("kongregate.stats.submit", "总 分 数 ", GameManager.Instance.statTotalScore);
            Application.ExternalCall("kongregate.stats.submit", "击 杀 敌 人 ", GameManager.Instance.statEnemiesKilled);
            Application.ExternalCall("kongregate.stats.submit", "总 回 合 ", GameManager.Instance.statTotalWaves);
            Application.ExternalCall("kongregate.stats.submit", "总 声 望 ", GameManager.Instance.statPrestiges);
        }
    }

    //PlayFab Update PlayerName
    public void updatePlayfabDisplayName(string _name)
    {
        // Sets the player's PlayFab display name; the outcome is only logged and nothing waits on
        // it.
        var request = new UpdateUserTitleDisplayNameRequest
        {
            DisplayName = _name
        };
        PlayFabClientAPI.UpdateUserTitleDisplayName(request, (result) =>
        {
            //Success Update DisplayName
            Debug.Log("successfully updated comm name");

        }, (error) =>
        {
            //Failed to update DisplayName
            Debug.Log("failed to update comm name");
        });
    }

    public void updatePlayfabAvatarUrl(string _id)
    {
        // Passes _id unchanged as the PlayFab avatar ImageUrl.
        var request = new UpdateAvatarUrlRequest
        {
            ImageUrl = _id
        };
        PlayFabClientAPI.UpdateAvatarUrl(request, (result) =>
        {


        }, (error) =>
        {

        });
    }

    /// <summary>
    /// Counts the save window down each frame. When it runs out, it forces a save that restarts the
    /// window at 10, so after the first save the game saves about every ten seconds.
    /// </summary>
    void Update()
    {
        //For save cooldown
        if (waitSaveTimer > 0)
        {
            waitSaveTimer -= Time.deltaTime;
            if (waitSaveTimer <= 0)
            {
                // Clamping to 0 matters when saveData returns early for an unfinished tutorial:
                // the timer then stays at 0 and the cycle stops until another save sets it.
                waitSaveTimer = 0;
                saveData(true);
            }
        }
    }
}
