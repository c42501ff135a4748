/*
 * Runs a leaderboard tournament on Sundays and Wednesdays. It compares the server date, the
 * tournament date from PlayFab title data and the player's saved join and claim state to decide
 * whether the home button offers joining, shows the time left or offers a reward, and builds the
 * tournament panel to match. Opening the panel starts a chain of PlayFab leaderboard requests for
 * the player's bracket; the rows fill the table cells and record the player's place. Joining
 * resets and uploads the score and starts a prestige. While the tournament is active, Update
 * uploads the score every 30 seconds and also marks the table stale every 30 seconds. Claiming
 * turns the recorded place into gems and random artifacts, updates collections and lays out the
 * results list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using PlayFab; 
using PlayFab.ClientModels;
using System.Globalization;

/// <summary>
/// MonoBehaviour whose panels, texts and cells are assigned through its public fields; it exposes
/// itself through the static Instance.
/// </summary>
public class TournamentManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; if two copies exist, the one awakened last wins.
    /// </summary>
    public static TournamentManager Instance;

    const int day1 = 0;
    const int day2 = 3;

    /// <summary>
    /// False until a leaderboard load finishes. openPvpMenu starts a load while it is false, and
    /// Update clears it every 30 seconds so the next opening fetches fresh rows.
    /// </summary>
    bool scoresLoaded;
    // Counts the leaderboard loads; answers to an older load than the last are dropped.
    int loadNum;

    /// <summary>
    /// Home-screen entry button; its Animator runs only while the button offers joining or
    /// claiming.
    /// </summary>
    public GameObject uiButton;
    public Text uiButtonText;


    /// <summary>
    /// Sub-panels of the tournament screen; openPvpMenu hides the optional ones first and then
    /// shows the one that fits the date and join state.
    /// </summary>
    public GameObject pvpActivePanel;
    public GameObject pvpNextPanel;
    public Text nextTournTimeText;
    public GameObject pvpLoadingPanel;
    public GameObject pvpNotConnectedPanel;
    public GameObject pvpForgotToHostPanel;
    public GameObject pvpHelpPanel;

    /// <summary>
    /// Reward column: bracket title, place ranges, and gem and artifact amounts, one line per
    /// reward tier, plus two highlight backgrounds that updateTableCell moves onto the player's
    /// tier and row.
    /// </summary>
    public Text rewardBracketTitleText;
    public Text rewardPlaceText;
    public Text rewardGemsText;
    public Text rewardArtsText;
    public GameObject rewardAtBg;
    public GameObject placeAtBg;

    public GameObject boostButton;
    public GameObject joinButton;
    public GameObject cantJoinButton;
    public Text cantJoinReqText;
    public GameObject claimButton;
    public Text timeRemainingText;

    public GameObject pvpResultsPanel;
    public Text resultsPlaceText;
    public Text resultsBracketText;
    public Text resultsGemsText;
    public Text resultsArtifactsText;
    public GameObject resultsContent;
    /// <summary>
    /// Indexed by artifact id 0 to 8, matching numArtsGot in clickedClaimButton; each cell has a
    /// count text under child 0's child 1 and a bonus text at child 3.
    /// </summary>
    public List<GameObject> resultsCells;

    public Text leaderboardTitle;
    /// <summary>
    /// Results row for newly completed artifact collections, laid out like the resultsCells
    /// entries.
    /// </summary>
    public GameObject collectionsCell;

    /// <summary>
    /// Table rows filled in order by updateTableCell. A load can produce up to 19 rows (10 from the
    /// top request plus 9 more), and row i is drawn into listCells[i].
    /// </summary>
    public List<GameObject> listCells;

    /// <summary>
    /// Four parallel lists with one entry per table row: 1-based place, shown name (the display
    /// name, or the PlayFab id when that is null), PlayFab id and raw statistic value. They are
    /// cleared at the start of each load and kept so the score/time toggle can redraw without
    /// fetching again.
    /// </summary>
    List<int> listPos = new List<int>();
    List<string> listName = new List<string>();
    List<string> listId = new List<string>();
    List<int> listVal = new List<int>();

    /// <summary>
    /// Player's place, taken from the last drawn table row that matched their PlayFab id;
    /// clickedClaimButton turns it into a reward tier.
    /// </summary>
    int savedYourPos = 0;
    /// <summary>
    /// Bracket 1 to 9 chosen by loadLeaderboard. It names the statistic "Tourn B" plus this number
    /// and selects the reward and placement tables.
    /// </summary>
    int savedYourBracket = 0;

    /// <summary>
    /// Seconds since the last table refresh and since the last score upload. Each triggers at 30
    /// seconds in Update, and loadLeaderboard also resets the refresh timer.
    /// </summary>
    float lastUpdateTimer = 0f;
    float lastUploadTimer = 0f;

    /// <summary>
    /// True shows levels for type 1 tournaments, false shows the time form; updateTableCell reads
    /// it only for type 1.
    /// </summary>
    bool showScores;
    public Text toggleButtonText;

    void Awake()
    {
        // Registered in Awake so that Start methods of other scripts loaded with it can already
        // use Instance.
        Instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        showScores = true;

        // The animation stays off until the updateButtonText callback picks a state that needs it.
        uiButton.GetComponent<Animator>().enabled = false;
        updateButtonText();
    }

    /// <summary>
    /// Refreshes the home button from PlayFab title data. The work happens in an asynchronous
    /// callback, so GameManager's tournamentOnDate and tournamentOnType are current only after that
    /// callback runs; openPvpMenu and loadLeaderboard read those fields as they stand. It is called
    /// from Start, every 30 seconds from Update and after a claim.
    /// </summary>
    public void updateButtonText()
    {
        // When offline, the tournament is marked inactive at once and no request is sent.
        if (!LoginManager.Instance.isConnectedPlayfab)
        {
            GameManager.Instance.tournamentActive = false;
            uiButtonText.text = "N/A";
            uiButton.GetComponent<Animator>().enabled = false;
            return;
        }

        // Title data keys other than the two below are ignored; if a key is absent, the value
        // already held in GameManager stays in use.
        PlayFabClientAPI.GetTitleData(new GetTitleDataRequest(), result =>
        {
            foreach (var title in result.Data)
            {
                if (title.Key == "TournamentDate")
                {
                    GameManager.Instance.tournamentOnDate = title.Value;
                }
                else if (title.Key == "TournamentType")
                {
                    // int.Parse throws if the value is not a whole number, and the rest of this
                    // callback would then not run.
                    GameManager.Instance.tournamentOnType = int.Parse(title.Value);
                }
            }
        
            Debug.Log("got tournament title data");

            // Converts the server time to a date-only string and back, so serverDT is midnight of
            // the server day and can compare equal to the parsed tournament date.
            System.DateTime serverDT = System.DateTime.ParseExact(GameManager.Instance.currServerTime.ToString("yyyy/MM/dd"), "yyyy/MM/dd", null); 
            System.DateTime lastTournDT = System.DateTime.ParseExact(GameManager.Instance.tournamentLastDate, "yyyy/MM/dd", null); 
            // The server's date is written yyyy/MM/dd in the Gregorian calendar on every device; the
            // game's own dates are written and read in the device's culture.
            System.DateTime tournDT = System.DateTime.ParseExact(GameManager.Instance.tournamentOnDate, "yyyy/MM/dd", CultureInfo.InvariantCulture); 

            // Sunday and Wednesday are tournament days; the three dates decide between joinable,
            // joined and neither.
            if (GameManager.Instance.currServerTime.DayOfWeek == System.DayOfWeek.Sunday 
                || GameManager.Instance.currServerTime.DayOfWeek == System.DayOfWeek.Wednesday)
            {
                // The tournament is scheduled for today and the player last joined before that
                // date, so joining is offered. tournamentActive stays false until
                // clickedPlayButton runs.
                if (lastTournDT < tournDT && serverDT == tournDT)
                {
                    uiButtonText.text = "开 始 ！ ";
                    GameManager.Instance.tournamentActive = false;
                    uiButton.GetComponent<Animator>().enabled = true;
                }
                else if(lastTournDT == tournDT && serverDT == tournDT)
                {
                    // Seconds until the next server midnight, when the tournament day ends. At
                    // 21:15:00 this is 9900 s, shown as 2 hours 45 minutes.
                    int secondsLeft = (int)(GameManager.Instance.currServerTime.AddDays(1).Date - GameManager.Instance.currServerTime).TotalSeconds; 
                    System.TimeSpan t = System.TimeSpan.FromSeconds(secondsLeft);
                    uiButtonText.text = "Active\n" + "(" + string.Format("{0:D1}小 时 {1:D1}分 钟 ", t.Hours, t.Minutes) + ")";
                    // Within this class, this line and clickedPlayButton set the flag true; it
                    // turns on score uploads in Update.
                    GameManager.Instance.tournamentActive = true; 
                    uiButton.GetComponent<Animator>().enabled = false;
                }
                else
                {
                    uiButtonText.text = "N/A";
                    GameManager.Instance.tournamentActive = false;
                    uiButton.GetComponent<Animator>().enabled = false;
                }
            }    
            else
            {
                // On other days the reward can be claimed once if the player joined the most
                // recent scheduled tournament and has not yet claimed it.
                if (!GameManager.Instance.tournamentClaimedReward && lastTournDT == tournDT)
                {
                    uiButtonText.text = "获 得 \n奖 励 ！ ";
                    uiButton.GetComponent<Animator>().enabled = true;
                }
                else
                {
                    uiButtonText.text = "N/A";
                    uiButton.GetComponent<Animator>().enabled = false;
                }
                // Outside Sunday and Wednesday the tournament is inactive whatever the claim
                // state.
                GameManager.Instance.tournamentActive = false;
            }

            // A boost bought for a tournament lapses as soon as that tournament is no longer
            // active.
            if (!GameManager.Instance.tournamentActive)
            {
                GameManager.Instance.iapTournBoost = false;
            }
        }, 
        error =>
        {
            // A failed request also leaves the tournament inactive, which stops score uploads in
            // Update.
            Debug.Log("error getting tournament data");
            uiButtonText.text = "N/A";
            GameManager.Instance.tournamentActive = false;
            uiButton.GetComponent<Animator>().enabled = false;
        }); 

        
    }

    /// <summary>
    /// Builds the tournament panel. It resets the optional elements and picks one state using the
    /// same three-date test as updateButtonText. For the join, active and claim states it goes on
    /// to the leaderboard: if scores are not loaded, it starts loadLeaderboard and returns. That
    /// load's callback calls this method again once rows exist, and that second run fills the
    /// reward column's place ranges.
    /// </summary>
    public void openPvpMenu()
    {
        // Hidden first so that a state left over from an earlier opening does not linger.
        pvpLoadingPanel.SetActive(false);
        pvpForgotToHostPanel.SetActive(false);
        pvpNotConnectedPanel.SetActive(false);
        pvpNextPanel.SetActive(false);
        boostButton.SetActive(false);
        joinButton.SetActive(false);
        claimButton.SetActive(false);
        cantJoinButton.SetActive(false);

        // The black background and the active panel are shown in every case, and the sub-panels
        // below appear inside them.
        UIManager.Instance.blackbg.SetActive(true);
        pvpActivePanel.SetActive(true);

        if (!LoginManager.Instance.isConnectedPlayfab)
        {
            pvpNotConnectedPanel.SetActive(true);
            return;
        }

        // Same date parsing as in updateButtonText, but it uses the dates already stored in
        // GameManager rather than fresh title data.
        System.DateTime serverDT = System.DateTime.ParseExact(GameManager.Instance.currServerTime.ToString("yyyy/MM/dd"), "yyyy/MM/dd", null);
        System.DateTime lastTournDT = System.DateTime.ParseExact(GameManager.Instance.tournamentLastDate, "yyyy/MM/dd", null); 
        System.DateTime tournDT = System.DateTime.ParseExact(GameManager.Instance.tournamentOnDate, "yyyy/MM/dd", CultureInfo.InvariantCulture); 

        // if days
        if (GameManager.Instance.currServerTime.DayOfWeek == System.DayOfWeek.Sunday
            || GameManager.Instance.currServerTime.DayOfWeek == System.DayOfWeek.Wednesday)
        {
            // join button active
            if (lastTournDT < tournDT && serverDT == tournDT)
            {
                // Joining needs the current wave to be past the next prestige wave. With
                // nextPrestigeWave 120, wave 121 or above enables joining; otherwise the label
                // asks for wave 121.
                if (GameManager.Instance.enemyWaveNum > GameManager.Instance.nextPrestigeWave)
                {
                    joinButton.SetActive(true);
                } else
                {
                    cantJoinButton.SetActive(true);
                    cantJoinButton.GetComponent<Button>().enabled = false;
                    // The disabled-button label shows nextPrestigeWave plus one, the first wave
                    // that passes the strict comparison above.
                    cantJoinReqText.text = "Wave " + (GameManager.Instance.nextPrestigeWave+1) + "要 求 ";
                }

            }
            // boost and time remaining
            else if (lastTournDT == tournDT && serverDT == tournDT)
            {
                // The boost offer is hidden once iapTournBoost is set for this tournament.
                if (!GameManager.Instance.iapTournBoost)
                {
                    boostButton.SetActive(true);
                }
                // Same countdown to server midnight as in updateButtonText, computed each time
                // this method runs.
                int secondsLeft = (int)(GameManager.Instance.currServerTime.AddDays(1).Date - GameManager.Instance.currServerTime).TotalSeconds;
                System.TimeSpan t = System.TimeSpan.FromSeconds(secondsLeft);
                timeRemainingText.text = string.Format("{0:D1}小 时 {1:D1}分 钟 ", t.Hours, t.Minutes) + " remaining";

            }
            // you forgot to ferver
            else
            {
                // On a tournament day where neither of the two cases above matches, only this
                // panel is shown and no leaderboard is loaded.
                pvpForgotToHostPanel.SetActive(true);
                return;
            }

        }
        // if not days
        else
        {
            // claim button
            if (!GameManager.Instance.tournamentClaimedReward && lastTournDT == tournDT)
            {
                // Claiming still goes on to the leaderboard load below, so savedYourPos and
                // savedYourBracket are set before clickedClaimButton uses them.
                claimButton.SetActive(true);
            }
            // time till next tourn
            else
            {
                

                // Days until the next tournament day, using DayOfWeek values Sunday 0 to Saturday
                // 6. Sunday and Wednesday never reach here because they take the tournament branch
                // above.
                int daysToAdd = 0;

                // Monday and Tuesday count up to Wednesday (3 minus the day); Thursday to Saturday
                // count to the next Sunday (7 minus the day). Thursday 18:30 gives 3 days, so the
                // countdown runs to Sunday 00:00 and shows 2 days 5 hours 30 minutes.
                if ((int)GameManager.Instance.currServerTime.DayOfWeek < (int)System.DayOfWeek.Wednesday)
                {
                    daysToAdd = (int)System.DayOfWeek.Wednesday - (int)GameManager.Instance.currServerTime.DayOfWeek;
                }else if ((int)GameManager.Instance.currServerTime.DayOfWeek < 7) // add to next sun
                {
                    daysToAdd = 7 - (int)GameManager.Instance.currServerTime.DayOfWeek;
                }

                // .Date drops the time, so the target is midnight at the start of that day.
                System.DateTime nextResetDT = GameManager.Instance.currServerTime.AddDays(daysToAdd).Date;
                int secondsLeft = (int)(nextResetDT - GameManager.Instance.currServerTime).TotalSeconds;
                System.TimeSpan t = System.TimeSpan.FromSeconds(secondsLeft);
                nextTournTimeText.text = string.Format("{0:D1}天 {1:D1}小 时 {2:D1}分 钟 ", t.Days, t.Hours, t.Minutes) ;
                pvpNextPanel.SetActive(true);

                return;
            }

        }

        // load leaderboard
        if (!scoresLoaded)
        {
            // The loading panel covers the buttons chosen above until the load ends; when a load
            // fails, it is hidden again only if that load is the latest.
            pvpLoadingPanel.SetActive(true);
            loadLeaderboard();
            return;
        }

        // update rewards
        // gems
        rewardPlaceText.text = "1";
        // Place ranges per reward tier come from getBracketPlacements: tier i+1 covers limit(i)+1
        // up to limit(i+1). For bracket 9 this gives 1, 2 - 3, 4 - 5, 6 - 10, 11 - 25, 26 - 50, 51
        // - 100, 101 - 250 and 251+. For bracket 1 the second line is just 2, because both ends
        // are equal.
        for (int i = 1; i < 9; i++)
        {
            // get place num
            int bracketStart = getBracketPlacements(savedYourBracket, i) + 1;
            int bracketEnd = getBracketPlacements(savedYourBracket, i + 1);

            // The last tier has no upper limit, so only its start is printed, followed by a plus.
            if (i < 8)
            {
                if (bracketStart != bracketEnd)
                {
                    rewardPlaceText.text += "\n" + bracketStart + " - " + bracketEnd;
                }
                else
                {
                    rewardPlaceText.text += "\n" + bracketStart;
                }
            }
            else
            {
                rewardPlaceText.text += "\n" + bracketStart + "+";
            }

            
        }

    }

    /// <summary>
    /// Opening the boost purchase panel is left to UIManager.
    /// </summary>
    public void openTournBoost()
    {
        UIManager.Instance.openTournBoostPanel();
    }


    public void openPvpHelpMenu()
    {
        pvpHelpPanel.SetActive(true);
    }

    public void closePvpHelpMenu()
    {
        pvpHelpPanel.SetActive(false);
    }

    /// <summary>
    /// Fills the table and reward column for the player's bracket. It clears the row lists, takes a
    /// new load number, picks the bracket and writes the reward texts, then asks PlayFab for the
    /// first 14 places of statistic "Tourn B" plus the bracket. Depending on the answer, a second
    /// request adds 9 rows around the player or places 11 to 19. Every callback checks its load
    /// number so that answers to an older load are not mixed in. The final callback sets
    /// scoresLoaded and reopens the panel if it is showing.
    /// </summary>
    void loadLeaderboard()
    {

        // Resetting the timer here stops Update from marking this fresh load stale before 30
        // seconds pass.
        lastUpdateTimer = 0f;
        rewardAtBg.SetActive(false);
        placeAtBg.SetActive(false);

        // The highlight backgrounds stay hidden until updateTableCell finds the player's row in
        // the new data.
        listPos.Clear();
        listName.Clear();
        listId.Clear();
        listVal.Clear();
        // Captured by every callback below; an answer whose number no longer matches loadNum is
        // dropped.
        int thisLoadNum = ++loadNum;

        // Set when the player appears anywhere among the 14 places fetched, including places 11 to
        // 14, which are not added as rows.
        bool youreTop14 = false;

        System.DateTime lastDT = System.DateTime.ParseExact(GameManager.Instance.tournamentLastDate, "yyyy/MM/dd", null);
        System.DateTime onDT = System.DateTime.ParseExact(GameManager.Instance.tournamentOnDate, "yyyy/MM/dd", CultureInfo.InvariantCulture);

        int myBracket = 0;
        // A joined tournament, or one still waiting to be claimed, keeps the bracket stored at
        // join time. Otherwise the bracket is derived from the amount of achievement 3.
        if (GameManager.Instance.tournamentActive || (!GameManager.Instance.tournamentClaimedReward && lastDT == onDT))
        {
            myBracket = GameManager.Instance.tournamentBracket;
        }
        else if (AchievementManager.Instance.listAch[3].currAmt <= 500)
        {
            // Lower amounts give higher bracket numbers in steps of 500: up to 500 is bracket 9,
            // up to 1000 is bracket 8, and so on down to bracket 1 above 4000. An amount of 1200
            // falls in bracket 7.
            myBracket = 9;
        }
        else if (AchievementManager.Instance.listAch[3].currAmt <= 1000)
        {
            myBracket = 8;
        }
        else if (AchievementManager.Instance.listAch[3].currAmt <= 1500)
        {
            myBracket = 7;
        }
        else if (AchievementManager.Instance.listAch[3].currAmt <= 2000)
        {
            myBracket = 6;
        }
        else if (AchievementManager.Instance.listAch[3].currAmt <= 2500)
        {
            myBracket = 5;
        }
        else if (AchievementManager.Instance.listAch[3].currAmt <= 3000)
        {
            myBracket = 4;
        }
        else if (AchievementManager.Instance.listAch[3].currAmt <= 3500)
        {
            myBracket = 3;
        }
        else if (AchievementManager.Instance.listAch[3].currAmt <= 4000)
        {
            myBracket = 2;
        }
        else
        {
            myBracket = 1;
        }
        // Stored for clickedPlayButton, updateTableCell and clickedClaimButton, which all read it
        // after this load.
        savedYourBracket = myBracket;
        rewardBracketTitleText.text = "Bracket " + myBracket +"奖 励 ";
        // Nine lines, one per reward tier 1 to 9, lined up with the place ranges that openPvpMenu
        // writes into rewardPlaceText.
        rewardGemsText.text = getGemReward(myBracket, 1) + " gems" + "\n" +
                              getGemReward(myBracket, 2) + " gems" + "\n" +
                              getGemReward(myBracket, 3) + " gems" + "\n" +
                              getGemReward(myBracket, 4) + " gems" + "\n" +
                              getGemReward(myBracket, 5) + " gems" + "\n" +
                              getGemReward(myBracket, 6) + " gems" + "\n" +
                              getGemReward(myBracket, 7) + " gems" + "\n" +
                              getGemReward(myBracket, 8) + " gems" + "\n" +
                              getGemReward(myBracket, 9) + " gems";

        rewardArtsText.text = getArtifactReward(myBracket, 1) + " artifacts" + "\n" +
                              getArtifactReward(myBracket, 2) + " artifacts" + "\n" +
                              getArtifactReward(myBracket, 3) + " artifacts" + "\n" +
                              getArtifactReward(myBracket, 4) + " artifacts" + "\n" +
                              getArtifactReward(myBracket, 5) + " artifacts" + "\n" +
                              getArtifactReward(myBracket, 6) + " artifacts" + "\n" +
                              getArtifactReward(myBracket, 7) + " artifacts" + "\n" +
                              getArtifactReward(myBracket, 8) + " artifacts" + "\n" +
                              getArtifactReward(myBracket, 9) + " artifacts";

        // Statistic name shared with the score uploads in clickedPlayButton and Update.
        string bString = "Tourn B" + myBracket;

        // The leaderboard title is rewritten only for type 1 tournaments; other types keep the
        // earlier text.
        if (GameManager.Instance.tournamentOnType == 1)
        {
            leaderboardTitle.text = "Bracket "+ myBracket +"排 行 榜 ";
        }


        // Fourteen places are fetched although only the first 10 become rows; the extra four let
        // youreTop14 tell whether the player sits just below the top 10.
        GetLeaderboardRequest getLBReq = new GetLeaderboardRequest
        {
            StatisticName = bString,
            StartPosition = 0,
            MaxResultsCount = 14
        };

        PlayFabClientAPI.GetLeaderboard(getLBReq, result =>
        {
            // A newer loadLeaderboard call has cleared and reused the lists, so this answer is
            // discarded.
            if (thisLoadNum != loadNum)
                return;
            foreach (var entry in result.Leaderboard)
            {
                // Position is zero-based, so this keeps places 1 to 10 and stores them as 1-based
                // numbers.
                if (entry.Position < 10)
                {
                    listPos.Add(entry.Position + 1);
                    // A missing display name falls back to the PlayFab id.
                    if (entry.DisplayName != null)
                        listName.Add(entry.DisplayName);
                    else
                        listName.Add(entry.PlayFabId);
                    listId.Add(entry.PlayFabId);
                    listVal.Add(entry.StatValue);
                }

                Debug.Log("tourn leaderboard count - " + listPos.Count);

                if (entry.PlayFabId == LoginManager.Instance.playFabID)
                {
                    youreTop14 = true;
                    Debug.Log("tourn - found you in top 14 leaderboard");
                }

            }

            // Fewer than 10 rows means the bracket holds fewer than 10 players, so no second
            // request is made.
            if (listPos.Count < 10)
            {
                Debug.Log("tourn - less than 10 ppl in bracket");
                for (int i = 0; i < listPos.Count; i++)
                {
                    updateTableCell(listCells[i], listPos[i], listName[i], listId[i], listVal[i], i);
                }

                scoresLoaded = true;
                if (pvpActivePanel.activeSelf)
                {
                    openPvpMenu();
                }
            }
            else if (!youreTop14 && lastDT == onDT)
            {
                // The player joined the current tournament but is not in the first 14 places, so 9
                // rows around the player are appended after the top 10 instead of places 11 to 19.
                GetLeaderboardAroundPlayerRequest getAroundReq = new GetLeaderboardAroundPlayerRequest
                {
                    PlayFabId = LoginManager.Instance.playFabID,
                    StatisticName = bString,
                    MaxResultsCount = 9
                };

                PlayFabClientAPI.GetLeaderboardAroundPlayer(getAroundReq, result2 =>
                {
                    if (thisLoadNum != loadNum)
                        return;

                    foreach (var entry2 in result2.Leaderboard)
                    {
                        // These rows keep their real positions, so the place numbers can jump
                        // between row 10 and row 11.
                        listPos.Add(entry2.Position + 1);
                        if (entry2.DisplayName != null)
                            listName.Add(entry2.DisplayName);
                        else
                            listName.Add(entry2.PlayFabId);
                        listId.Add(entry2.PlayFabId);
                        listVal.Add(entry2.StatValue);
                    }
                    Debug.Log("tourn - loaded near you leaderboard");
                    Debug.Log("tourn leaderboard count - " + listPos.Count);

                    // Rows are drawn only after both requests have returned, so the whole table
                    // changes at once.
                    for (int i = 0; i < listPos.Count; i++)
                    {
                        updateTableCell(listCells[i], listPos[i], listName[i], listId[i], listVal[i], i);
                    }

                    // Reopening the panel lets openPvpMenu pass its scoresLoaded check and fill
                    // the reward place ranges.
                    scoresLoaded = true;
                    if (pvpActivePanel.activeSelf)
                    {
                        openPvpMenu();
                    }

                },
                error2 =>
                {
                    Debug.Log("tourn - error loading near you leaderboard");
                    // Only the latest load may hide the loading panel; scoresLoaded stays false,
                    // so the next opening tries again.
                    if (thisLoadNum == loadNum)
                        pvpLoadingPanel.SetActive(false);
                });


            } else
            {
                // In the remaining case the player is in the first 14 places or has not joined the
                // current tournament, and places 11 to 19 follow the top 10.
                GetLeaderboardRequest getLBReq2 = new GetLeaderboardRequest
                {
                    StatisticName = bString,
                    StartPosition = 10,
                    MaxResultsCount = 9
                };

                PlayFabClientAPI.GetLeaderboard(getLBReq2, result2 =>
                {
                    if (thisLoadNum != loadNum)
                        return;

                    foreach (var entry2 in result2.Leaderboard)
                    {
                        listPos.Add(entry2.Position + 1);
                        if (entry2.DisplayName != null)
                            listName.Add(entry2.DisplayName);
                        else
                            listName.Add(entry2.PlayFabId);
                        listId.Add(entry2.PlayFabId);
                        listVal.Add(entry2.StatValue);
                    }
                    Debug.Log("tourn - loaded 10-19 leaderboard");
                    Debug.Log("tourn leaderboard count - " + listPos.Count);

                    for (int i = 0; i < listPos.Count; i++)
                    {
                        updateTableCell(listCells[i], listPos[i], listName[i], listId[i], listVal[i], i);
                    }

                    scoresLoaded = true;
                    if (pvpActivePanel.activeSelf)
                    {
                        openPvpMenu();
                    }

                },
               error2 =>
               {
                   Debug.Log("tourn - error loading 10-19 leaderboard");
                   if (thisLoadNum == loadNum)
                       pvpLoadingPanel.SetActive(false);
               });
             

            }
                

        },
       error =>
       {
           Debug.Log("tourn - error loading top 10 leaderboard");
           if (thisLoadNum == loadNum)
               pvpLoadingPanel.SetActive(false);
       });



    }



    /// <summary>
    /// Flips between score and time display, then redraws every current row from the stored lists
    /// without a new request.
    /// </summary>
    public void clickedScoreTimeToggle()
    {
        if (showScores)
        {
            showScores = false;
            toggleButtonText.text = "显 示 分 数 ";
        }
        else
        {
            showScores = true;
            toggleButtonText.text = "显 示 时 间 ";
        }

        for (int i = 0; i < listPos.Count; i++)
        {
            updateTableCell(listCells[i], listPos[i], listName[i], listId[i], listVal[i],i);
        }


    }
    /// <summary>
    /// Writes one table row and, if the row is the player's, records their place and moves both
    /// highlights. The texts are found by child index, so the row object must keep place under
    /// child 0's child 0, name at child 1 and score at child 2.
    /// </summary>
    void updateTableCell(GameObject _cell, int _place, string _name, string _id, int _score , int _iVal)
    {

        Text txt_place = _cell.transform.GetChild(0).gameObject.transform.GetChild(0).gameObject.GetComponent<Text>();
        Text txt_name = _cell.transform.GetChild(1).gameObject.GetComponent<Text>();
        Text txt_score = _cell.transform.GetChild(2).gameObject.GetComponent<Text>();

        // "n0" adds group separators in the current culture; 1234 becomes 1,234 in English
        // cultures.
        txt_place.text = _place.ToString("n0");
        txt_name.text = _name;



        // Type 1 tournaments pack two values into one statistic: 200000 for each completed level
        // plus a time value below that.
        if (GameManager.Instance.tournamentOnType == 1)
        {
            // Integer division gives the completed levels; 600500 / 200000 = 3.
            int levelsCompleted = _score / (200 * 1000);
            if (showScores)
            {
                txt_score.text = levelsCompleted.ToString("n0");
            }
            else
            {
                // The remainder is treated as seconds; 600500 leaves 500.
                int timeUsed = _score - (levelsCompleted * 200 * 1000);
                // Shows 86400 minus that value as hh:mm:ss; with 500 this is 85900 s, printed as
                // 23:51:40.
                int timeToCompleteBy = 86400 - timeUsed;
                System.TimeSpan t = System.TimeSpan.FromSeconds(timeToCompleteBy);
                txt_score.text = string.Format("{0:D2}:{1:D2}:{2:D2}", t.Hours, t.Minutes, t.Seconds);
            }
        }
        else
        {
            // Other tournament types show the raw statistic.
            txt_score.text = _score.ToString("n0");
        }

        // Only the player's own row updates savedYourPos and the highlights; if no row matches,
        // savedYourPos keeps its last value.
        if (_id == LoginManager.Instance.playFabID)
        {
            savedYourPos = _place;

            int atPlace = 0;

            // atPlace is the reward tier minus one, found by testing tier limits from the widest
            // down, with the same thresholds as clickedClaimButton. In bracket 5, place 12 is
            // above 10 but not above 25, which gives 5, the tier 6 line.
            if (_place > getBracketPlacements(savedYourBracket, 8))
            {
                atPlace = 8;
            }
            else if (_place > getBracketPlacements(savedYourBracket, 7))
            {
                atPlace = 7;
            }
            else if (_place > getBracketPlacements(savedYourBracket, 6))
            {
                atPlace = 6;
            }
            else if (_place > getBracketPlacements(savedYourBracket, 5))
            {
                atPlace = 5;
            }
            else if (_place > getBracketPlacements(savedYourBracket, 4))
            {
                atPlace = 4;
            }
            else if (_place > getBracketPlacements(savedYourBracket, 3))
            {
                atPlace = 3;
            }
            else if (_place > getBracketPlacements(savedYourBracket, 2))
            {
                atPlace = 2;
            }
            else if (_place > getBracketPlacements(savedYourBracket, 1))
            {
                atPlace = 1;
            }
            else
            {
                atPlace = 0;
            }

            // Reward lines are 16 units apart starting at y -43, so atPlace 5 sits at -123.
            rewardAtBg.transform.localPosition = new Vector3(rewardAtBg.transform.localPosition.x, -43 - (16 * atPlace), rewardAtBg.transform.localPosition.z);
            rewardAtBg.SetActive(true);

            // The highlight follows the player's row, raised by 3 units.
            placeAtBg.transform.localPosition = new Vector3(_cell.transform.localPosition.x, _cell.transform.localPosition.y+3, _cell.transform.localPosition.z);
            placeAtBg.SetActive(true);

        }

    }


    /// <summary>
    /// Joins the tournament: stores the bracket chosen by the last load, clears the claim flag,
    /// records today's server date as the join date and resets the score. The zero score is
    /// uploaded at once so the player appears on the bracket's leaderboard; success and failure of
    /// that upload are both ignored. A prestige then starts and the panel closes.
    /// </summary>
    public void clickedPlayButton()
    {
        GameManager.Instance.tournamentActive = true;
        GameManager.Instance.tournamentBracket = savedYourBracket;
        GameManager.Instance.tournamentClaimedReward = false;
        // Written in the same yyyy/MM/dd form that updateButtonText and loadLeaderboard parse
        // back, so on the same server day lastTournDT equals tournDT and the joined state shows.
        GameManager.Instance.tournamentLastDate = GameManager.Instance.currServerTime.ToString("yyyy/MM/dd");
        GameManager.Instance.tournamentScore = 0;

        string stat_string = "Tourn B" + GameManager.Instance.tournamentBracket;
        PlayFabClientAPI.UpdatePlayerStatistics(new UpdatePlayerStatisticsRequest
        {
            Statistics = new List<StatisticUpdate>
             {
                 new StatisticUpdate
                 {
                     StatisticName = stat_string,
                     Value = GameManager.Instance.tournamentScore,
                 },
  
             }

        }, result => { }, error => { });



        GameManager.Instance.doPrestige(false);
        UIManager.Instance.closeBlackBg();

    }

    /// <summary>
    /// Pays the reward for the last tournament. The tier comes from savedYourPos and
    /// savedYourBracket, left by the leaderboard load when the panel opened. Gems are added at
    /// once, each artifact goes to a random one of nine types, and full sets raise the collection
    /// count. The results panel then lists new collections and each artifact type gained; after
    /// that the game is saved and the home button refreshed.
    /// </summary>
    public void clickedClaimButton()
    {
        // Set first, so the updateButtonText call at the end takes the button out of its claim
        // state.
        GameManager.Instance.tournamentClaimedReward = true;

        // Achievement 25 goes up by one per claim and is checked right away.
        AchievementManager.Instance.listAch[25].currAmt++;
        AchievementManager.Instance.checkIfAchComplete(25);

        int place = 9;

        // Picks one of nine reward tiers from the placement limits, widest first. In bracket 9,
        // place 7 is above 5 but not above 10, so it is tier 4, worth 300 gems and 2 artifacts.
        if (savedYourPos > getBracketPlacements(savedYourBracket, 8))
        {
            place = 9;
        }
        else if (savedYourPos > getBracketPlacements(savedYourBracket, 7))
        {
            place = 8;
        }
        else if (savedYourPos > getBracketPlacements(savedYourBracket, 6))
        {
            place = 7;
        }
        else if (savedYourPos > getBracketPlacements(savedYourBracket,5))
        {
            place = 6;
        }
        else if (savedYourPos > getBracketPlacements(savedYourBracket, 4))
        {
            place = 5;
        }
        else if (savedYourPos > getBracketPlacements(savedYourBracket, 3))
        {
            place = 4;
        }
        else if (savedYourPos > getBracketPlacements(savedYourBracket, 2))
        {
            place = 3;
        }
        else if (savedYourPos > getBracketPlacements(savedYourBracket, 1))
        {
            place = 2;
        }
        else
        {
            place = 1;
        }

        int gemsReward = getGemReward(savedYourBracket, place);
        int artsReward = getArtifactReward(savedYourBracket, place);

        // The "0" format prints plain integers without separators.
        resultsPlaceText.text = savedYourPos.ToString("0");
        resultsBracketText.text = savedYourBracket.ToString("0");
        resultsGemsText.text = "+" + gemsReward.ToString("0") + " gems";
        resultsArtifactsText.text = "+" + artsReward.ToString("0") + " artifacts";

        GameManager.Instance.gemsAmt += gemsReward;

        // One counter per artifact type, nine in all, used to lay out the results cells.
        List<int> numArtsGot = new List<int>(); //count the number of each arts
        numArtsGot.Add(0);
        numArtsGot.Add(0);
        numArtsGot.Add(0);
        numArtsGot.Add(0);
        numArtsGot.Add(0);
        numArtsGot.Add(0);
        numArtsGot.Add(0);
        numArtsGot.Add(0);
        numArtsGot.Add(0);

        for (int i = 0; i < artsReward; i++) // assign artifacts rewards
        {
            // UnityEngine.Random.Range with ints excludes the upper bound, so ids run from 0 to 8
            // and each is equally likely.
            int _id = Random.Range(0, 9);
            numArtsGot[_id]++;
            if (_id == 0)
            {
                GameManager.Instance.tournArtLvl1++;
            }
            else if (_id == 1)
            {
                GameManager.Instance.tournArtLvl2++;
            }
            else if (_id == 2)
            {
                GameManager.Instance.tournArtLvl3++;
            }
            else if (_id == 3)
            {
                GameManager.Instance.tournArtLvl4++;
            }
            else if (_id == 4)
            {
                GameManager.Instance.tournArtLvl5++;
            }
            else if (_id == 5)
            {
                GameManager.Instance.tournArtLvl6++;
            }
            else if (_id == 6)
            {
                GameManager.Instance.tournArtLvl7++;
            }
            else if (_id == 7)
            {
                GameManager.Instance.tournArtLvl8++;
            }
            else if (_id == 8)
            {
                GameManager.Instance.tournArtLvl9++;
            }
        }

        // calculate artifacts collections
        int oldCollections = GameManager.Instance.tournArtCollections;
        // get collections
        int collections = GameManager.Instance.tournArtLvl1 / 5; 
        // A collection needs 5 of each of the nine types, so the count is the smallest of the nine
        // totals divided by 5; totals 5, 6, 7, 5, 9, 5, 5, 5, 10 give 1.
        int collections2 = GameManager.Instance.tournArtLvl2 / 5;
        if (collections2 < collections)
        {
            collections = collections2;
        }

        collections2 = GameManager.Instance.tournArtLvl3 / 5;
        if (collections2 < collections)
        {
            collections = collections2;
        }

        collections2 = GameManager.Instance.tournArtLvl4 / 5;
        if (collections2 < collections)
        {
            collections = collections2;
        }

        collections2 = GameManager.Instance.tournArtLvl5 / 5;
        if (collections2 < collections)
        {
            collections = collections2;
        }

        collections2 = GameManager.Instance.tournArtLvl6 / 5;
        if (collections2 < collections)
        {
            collections = collections2;
        }

        collections2 = GameManager.Instance.tournArtLvl7 / 5;
        if (collections2 < collections)
        {
            collections = collections2;
        }

        collections2 = GameManager.Instance.tournArtLvl8 / 5;
        if (collections2 < collections)
        {
            collections = collections2;
        }

        collections2 = GameManager.Instance.tournArtLvl9 / 5;
        if (collections2 < collections)
        {
            collections = collections2;
        }

        // The new total replaces the old one; only the difference is shown below.
        GameManager.Instance.tournArtCollections = collections;

        // The results list stacks visible cells from y -40 downward, 85 units apart, and sets the
        // content height to 40 plus 85 per visible cell.
        float nextYPos = -40f;
        float extraHeight = 40f;


        int diffCollections = GameManager.Instance.tournArtCollections - oldCollections;
        Debug.Log("curr coll = " + GameManager.Instance.tournArtCollections);
        Debug.Log("old coll = " + oldCollections);
        if (diffCollections > 0)
        {
            collectionsCell.transform.GetChild(0).gameObject.transform.GetChild(1).gameObject.GetComponent<Text>().text = "x" + diffCollections;

            // Each new collection multiplies the shown value by 10, so 2 new collections show
            // +100x.
            int newMulti = 1;
            for (int i = 0; i < diffCollections; i++)
            {
                newMulti *= 10;
            }
            collectionsCell.transform.GetChild(3).gameObject.GetComponent<Text>().text = "+" + newMulti + "x";

            // When shown, the collections cell takes the first slot at -40.
            RectTransform tempRect = collectionsCell.GetComponent<RectTransform>();
            tempRect.anchoredPosition = new Vector2(tempRect.anchoredPosition.x, nextYPos);

            nextYPos -= 85f;
            extraHeight += 85f;

            RectTransform contentRect = resultsContent.GetComponent<RectTransform>();
            contentRect.sizeDelta = new Vector2(contentRect.sizeDelta.x, extraHeight);

            collectionsCell.SetActive(true);
        }
        else
        {
            collectionsCell.SetActive(false);
        }

        // One results cell per artifact type gained, with a fixed percent per piece: 750 for ids 0
        // and 1, 300 for 2 and 5, 1000 for 3, 500 for 4 and 1250 for 6 to 8. Two pieces of id 3
        // show +2000%.
        for (int i = 0; i < numArtsGot.Count; i++)
        {
            int numGot = numArtsGot[i];
            int pct = 0;
            if (i == 0)// id 0 art
            {
                pct = 750 * numGot;
            }
            else if (i == 1)// id 1 art
            {
                pct = 750 * numGot;
            }
            else if (i == 2)// id 2 art
            {
                pct = 300 * numGot;
            }
            else if (i == 3)// id 3 art
            {
                pct = 1000 * numGot;
            }
            else if (i == 4)// id 4 art
            {
                pct = 500 * numGot;
            }
            else if (i == 5)// id 5 art
            {
                pct = 300 * numGot;
            }
            else if (i == 6)// id 6 art
            {
                pct = 1250 * numGot;
            }
            else if (i == 7)// id 7 art
            {
                pct = 1250 * numGot;
            }
            else if (i == 8)// id 8 art
            {
                pct = 1250 * numGot;
            }

            // Types with no piece in this claim are hidden and take no slot, so the list has no
            // gaps.
            if (numGot > 0)
            {
                resultsCells[i].transform.GetChild(0).gameObject.transform.GetChild(1).gameObject.GetComponent<Text>().text = "x" + numGot;
                resultsCells[i].transform.GetChild(3).gameObject.GetComponent<Text>().text = "+" + pct.ToString("0") + "%";

                // With a collections cell and two types gained, the cells sit at -40, -125 and
                // -210, and the content is 295 high.
                RectTransform tempRect = resultsCells[i].GetComponent<RectTransform>();
                tempRect.anchoredPosition = new Vector2(tempRect.anchoredPosition.x, nextYPos);

                nextYPos -= 85f;
                extraHeight += 85f;

                RectTransform contentRect = resultsContent.GetComponent<RectTransform>();
                contentRect.sizeDelta = new Vector2(contentRect.sizeDelta.x, extraHeight);

                resultsCells[i].SetActive(true);
            }
            else
            {
                resultsCells[i].SetActive(false);
            }

            

        }



        // The results replace the tournament panel; the black background stays until
        // collectResultsButton closes it.
        pvpActivePanel.SetActive(false);
        pvpResultsPanel.SetActive(true);
        SoundManager.Instance.playReward();

        // Saved right away so that the claim flag, the gems and the artifact counts are stored
        // together.
        DataManager.Instance.saveData(true);
        updateButtonText();


    }

    /// <summary>
    /// Closing the results plays the reward sound again and removes the black background.
    /// </summary>
    public void collectResultsButton()
    {
        SoundManager.Instance.playReward();

        UIManager.Instance.closeBlackBg();
    }



    // Update is called once per frame
    void Update()
    {
        // While the tournament is active, the score is uploaded every 30 seconds of frame time to
        // the bracket stored at join; the upload's result is ignored.
        if (GameManager.Instance.tournamentActive)
        {
            lastUploadTimer += Time.deltaTime;

            if (lastUploadTimer >= 30f) // every 30 sec update score
            {
                lastUploadTimer = 0f;

                string stat_string = "Tourn B" + GameManager.Instance.tournamentBracket;
                PlayFabClientAPI.UpdatePlayerStatistics(new UpdatePlayerStatisticsRequest
                {
                    Statistics = new List<StatisticUpdate>
                 {
                 new StatisticUpdate
                 {
                     StatisticName = stat_string,
                     Value = GameManager.Instance.tournamentScore,
                 },

                 }

                }, result => { }, error => { });
            }

        }

        // This refresh runs whether or not the tournament is active.
        lastUpdateTimer += Time.deltaTime;

        if (lastUpdateTimer >= 30f) // every 30 sec update the pvp shown leaderboard
        {
            lastUpdateTimer = 0f;
            // Marking scores stale makes the next openPvpMenu reload, and an open panel keeps its
            // rows until then. updateButtonText picks up date changes such as passing midnight.
            scoresLoaded = false; // refresh the pvp table scores
            updateButtonText();
        }

    }

    /// <summary>
    /// Gems for a bracket (1 to 9) and reward tier (1 to 9). Bracket 1 pays the most: tier 1 gives
    /// 1500 there and 500 in bracket 9. A bracket or tier outside 1 to 9 yields 0.
    /// </summary>
    int getGemReward(int _bracket, int _place)
    {
        int rwdVal = 0;

        if (_bracket == 1)
        {
            if (_place == 1)
            {
                rwdVal = 1500;
            }
            else if (_place == 2)
            {
                rwdVal = 1200;
            }
            else if (_place == 3)
            {
                rwdVal = 1050;
            }
            else if (_place == 4)
            {
                rwdVal = 900;
            }
            else if (_place == 5)
            {
                rwdVal = 750;
            }
            else if (_place == 6)
            {
                rwdVal = 600;
            }
            else if (_place == 7)
            {
                rwdVal = 450;
            }
            else if (_place == 8)
            {
                rwdVal = 300;
            }
            else if (_place == 9)
            {
                rwdVal = 150;
            }
        }
        else if (_bracket == 2)
        {
            if (_place == 1)
            {
                rwdVal = 1375;
            }
            else if (_place == 2)
            {
                rwdVal = 1100;
            }
            else if (_place == 3)
            {
                rwdVal = 965;
            }
            else if (_place == 4)
            {
                rwdVal = 825;
            }
            else if (_place == 5)
            {
                rwdVal = 690;
            }
            else if (_place == 6)
            {
                rwdVal = 550;
            }
            else if (_place == 7)
            {
                rwdVal = 415;
            }
            else if (_place == 8)
            {
                rwdVal = 275;
            }
            else if (_place == 9)
            {
                rwdVal = 140;
            }
        }
        else if (_bracket == 3)
        {
            if (_place == 1)
            {
                rwdVal = 1250;
            }
            else if (_place == 2)
            {
                rwdVal = 1000;
            }
            else if (_place == 3)
            {
                rwdVal = 875;
            }
            else if (_place == 4)
            {
                rwdVal = 750;
            }
            else if (_place == 5)
            {
                rwdVal = 625;
            }
            else if (_place == 6)
            {
                rwdVal = 500;
            }
            else if (_place == 7)
            {
                rwdVal = 375;
            }
            else if (_place == 8)
            {
                rwdVal = 250;
            }
            else if (_place == 9)
            {
                rwdVal = 125;
            }
        }
        else if (_bracket == 4)
        {
            if (_place == 1)
            {
                rwdVal = 1125;
            }
            else if (_place == 2)
            {
                rwdVal = 900;
            }
            else if (_place == 3)
            {
                rwdVal = 790;
            }
            else if (_place == 4)
            {
                rwdVal = 675;
            }
            else if (_place == 5)
            {
                rwdVal = 565;
            }
            else if (_place == 6)
            {
                rwdVal = 450;
            }
            else if (_place == 7)
            {
                rwdVal = 340;
            }
            else if (_place == 8)
            {
                rwdVal = 225;
            }
            else if (_place == 9)
            {
                rwdVal = 115;
            }
        }
        else if (_bracket == 5)
        {
            if (_place == 1)
            {
                rwdVal = 1000;
            }
            else if (_place == 2)
            {
                rwdVal = 800;
            }
            else if (_place == 3)
            {
                rwdVal = 700;
            }
            else if (_place == 4)
            {
                rwdVal = 600;
            }
            else if (_place == 5)
            {
                rwdVal = 500;
            }
            else if (_place == 6)
            {
                rwdVal = 400;
            }
            else if (_place == 7)
            {
                rwdVal = 300;
            }
            else if (_place == 8)
            {
                rwdVal = 200;
            }
            else if (_place == 9)
            {
                rwdVal = 100;
            }
        }
        else if (_bracket == 6)
        {
            if (_place == 1)
            {
                rwdVal = 875;
            }
            else if (_place == 2)
            {
                rwdVal = 700;
            }
            else if (_place == 3)
            {
                rwdVal = 615;
            }
            else if (_place == 4)
            {
                rwdVal = 525;
            }
            else if (_place == 5)
            {
                rwdVal = 440;
            }
            else if (_place == 6)
            {
                rwdVal = 350;
            }
            else if (_place == 7)
            {
                rwdVal = 265;
            }
            else if (_place == 8)
            {
                rwdVal = 175;
            }
            else if (_place == 9)
            {
                rwdVal = 90;
            }
        }
        else if (_bracket == 7)
        {
            if (_place == 1)
            {
                rwdVal = 750;
            }
            else if (_place == 2)
            {
                rwdVal = 600;
            }
            else if (_place == 3)
            {
                rwdVal = 525;
            }
            else if (_place == 4)
            {
                rwdVal = 450;
            }
            else if (_place == 5)
            {
                rwdVal = 375;
            }
            else if (_place == 6)
            {
                rwdVal = 300;
            }
            else if (_place == 7)
            {
                rwdVal = 225;
            }
            else if (_place == 8)
            {
                rwdVal = 150;
            }
            else if (_place == 9)
            {
                rwdVal = 75;
            }
        }
        else if (_bracket == 8)
        {
            if (_place == 1)
            {
                rwdVal = 625;
            }
            else if (_place == 2)
            {
                rwdVal = 500;
            }
            else if (_place == 3)
            {
                rwdVal = 440;
            }
            else if (_place == 4)
            {
                rwdVal = 375;
            }
            else if (_place == 5)
            {
                rwdVal = 315;
            }
            else if (_place == 6)
            {
                rwdVal = 250;
            }
            else if (_place == 7)
            {
                rwdVal = 190;
            }
            else if (_place == 8)
            {
                rwdVal = 125;
            }
            else if (_place == 9)
            {
                rwdVal = 65;
            }
        }
        else if (_bracket == 9)
        {
            if (_place == 1)
            {
                rwdVal = 500;
            }
            else if (_place == 2)
            {
                rwdVal = 400;
            }
            else if (_place == 3)
            {
                rwdVal = 350;
            }
            else if (_place == 4)
            {
                rwdVal = 300;
            }
            else if (_place == 5)
            {
                rwdVal = 250;
            }
            else if (_place == 6)
            {
                rwdVal = 200;
            }
            else if (_place == 7)
            {
                rwdVal = 150;
            }
            else if (_place == 8)
            {
                rwdVal = 100;
            }
            else if (_place == 9)
            {
                rwdVal = 50;
            }
        }

        return rwdVal;
    }

    /// <summary>
    /// Artifact count for a bracket and tier, with the same ranges as getGemReward. Values fall
    /// from 20 (bracket 1, tier 1) to 0 (bracket 9, tier 9), and input out of range yields 0.
    /// </summary>
    int getArtifactReward(int _bracket, int _place)
    {
        int rwdVal = 0;

        if (_bracket == 1)
        {
            if (_place == 1)
            {
                rwdVal = 20;
            }
            else if (_place == 2)
            {
                rwdVal = 15;
            }
            else if (_place == 3)
            {
                rwdVal = 12;
            }
            else if (_place == 4)
            {
                rwdVal = 10;
            }
            else if (_place == 5)
            {
                rwdVal = 9;
            }
            else if (_place == 6)
            {
                rwdVal = 8;
            }
            else if (_place == 7)
            {
                rwdVal = 7;
            }
            else if (_place == 8)
            {
                rwdVal = 6;
            }
            else if (_place == 9)
            {
                rwdVal = 5;
            }
        }
        else if (_bracket == 2)
        {
            if (_place == 1)
            {
                rwdVal = 15;
            }
            else if (_place == 2)
            {
                rwdVal = 12;
            }
            else if (_place == 3)
            {
                rwdVal = 10;
            }
            else if (_place == 4)
            {
                rwdVal = 8;
            }
            else if (_place == 5)
            {
                rwdVal = 6;
            }
            else if (_place == 6)
            {
                rwdVal = 6;
            }
            else if (_place == 7)
            {
                rwdVal = 5;
            }
            else if (_place == 8)
            {
                rwdVal = 5;
            }
            else if (_place == 9)
            {
                rwdVal = 4;
            }
        }
        else if (_bracket == 3)
        {
            if (_place == 1)
            {
                rwdVal = 12;
            }
            else if (_place == 2)
            {
                rwdVal = 9;
            }
            else if (_place == 3)
            {
                rwdVal = 8;
            }
            else if (_place == 4)
            {
                rwdVal = 7;
            }
            else if (_place == 5)
            {
                rwdVal = 6;
            }
            else if (_place == 6)
            {
                rwdVal = 5;
            }
            else if (_place == 7)
            {
                rwdVal = 5;
            }
            else if (_place == 8)
            {
                rwdVal = 4;
            }
            else if (_place == 9)
            {
                rwdVal = 4;
            }
        }
        else if (_bracket == 4)
        {
            if (_place == 1)
            {
                rwdVal = 10;
            }
            else if (_place == 2)
            {
                rwdVal = 8;
            }
            else if (_place == 3)
            {
                rwdVal = 7;
            }
            else if (_place == 4)
            {
                rwdVal = 6;
            }
            else if (_place == 5)
            {
                rwdVal = 5;
            }
            else if (_place == 6)
            {
                rwdVal = 5;
            }
            else if (_place == 7)
            {
                rwdVal = 4;
            }
            else if (_place == 8)
            {
                rwdVal = 4;
            }
            else if (_place == 9)
            {
                rwdVal = 3;
            }
        }
        else if (_bracket == 5)
        {
            if (_place == 1)
            {
                rwdVal = 9;
            }
            else if (_place == 2)
            {
                rwdVal = 7;
            }
            else if (_place == 3)
            {
                rwdVal = 6;
            }
            else if (_place == 4)
            {
                rwdVal = 5;
            }
            else if (_place == 5)
            {
                rwdVal = 5;
            }
            else if (_place == 6)
            {
                rwdVal = 4;
            }
            else if (_place == 7)
            {
                rwdVal = 4;
            }
            else if (_place == 8)
            {
                rwdVal = 3;
            }
            else if (_place == 9)
            {
                rwdVal = 3;
            }
        }
        else if (_bracket == 6)
        {
            if (_place == 1)
            {
                rwdVal = 8;
            }
            else if (_place == 2)
            {
                rwdVal = 6;
            }
            else if (_place == 3)
            {
                rwdVal = 5;
            }
            else if (_place == 4)
            {
                rwdVal = 5;
            }
            else if (_place == 5)
            {
                rwdVal = 4;
            }
            else if (_place == 6)
            {
                rwdVal = 4;
            }
            else if (_place == 7)
            {
                rwdVal = 3;
            }
            else if (_place == 8)
            {
                rwdVal = 3;
            }
            else if (_place == 9)
            {
                rwdVal = 2;
            }
        }
        else if (_bracket == 7)
        {
            if (_place == 1)
            {
                rwdVal = 7;
            }
            else if (_place == 2)
            {
                rwdVal = 5;
            }
            else if (_place == 3)
            {
                rwdVal = 4;
            }
            else if (_place == 4)
            {
                rwdVal = 4;
            }
            else if (_place == 5)
            {
                rwdVal = 3;
            }
            else if (_place == 6)
            {
                rwdVal = 3;
            }
            else if (_place == 7)
            {
                rwdVal = 3;
            }
            else if (_place == 8)
            {
                rwdVal = 2;
            }
            else if (_place == 9)
            {
                rwdVal = 2;
            }
        }
        else if (_bracket == 8)
        {
            if (_place == 1)
            {
                rwdVal = 6;
            }
            else if (_place == 2)
            {
                rwdVal = 4;
            }
            else if (_place == 3)
            {
                rwdVal = 3;
            }
            else if (_place == 4)
            {
                rwdVal = 3;
            }
            else if (_place == 5)
            {
                rwdVal = 2;
            }
            else if (_place == 6)
            {
                rwdVal = 2;
            }
            else if (_place == 7)
            {
                rwdVal = 2;
            }
            else if (_place == 8)
            {
                rwdVal = 1;
            }
            else if (_place == 9)
            {
                rwdVal = 1;
            }
        }
        else if (_bracket == 9)
        {
            if (_place == 1)
            {
                rwdVal = 5;
            }
            else if (_place == 2)
            {
                rwdVal = 3;
            }
            else if (_place == 3)
            {
                rwdVal = 2;
            }
            else if (_place == 4)
            {
                rwdVal = 2;
            }
            else if (_place == 5)
            {
                rwdVal = 2;
            }
            else if (_place == 6)
            {
                rwdVal = 1;
            }
            else if (_place == 7)
            {
                rwdVal = 1;
            }
            else if (_place == 8)
            {
                rwdVal = 1;
            }
            else if (_place == 9)
            {
                // With 0 here, a claim in bracket 9 tier 9 adds no artifacts, so
                // clickedClaimButton shows no artifact cells.
                rwdVal = 0;
            }
        }

        return rwdVal;
    }

    /// <summary>
    /// Returns the last place included in a reward tier. Tier n covers the places above the limit
    /// of tier n-1 up to its own limit, and tier 9 is every place above the tier 8 limit. Brackets
    /// share tables in pairs (9/8, 7/6, 5/4, 3/2), with bracket 1 alone. A placeNum of 1, or any
    /// value not listed, returns 1.
    /// </summary>
    public int getBracketPlacements(int bracketNum, int placeNum)
    {
        // Higher bracket numbers get wider tiers; here tier 8 ends at place 250.
        if (bracketNum == 9 || bracketNum == 8)
        {
            if (placeNum == 8)
                return 250;
            else if (placeNum == 7)
                return 100;
            else if (placeNum == 6)
                return 50;
            else if (placeNum == 5)
                return 25;
            else if (placeNum == 4)
                return 10;
            else if (placeNum == 3)
                return 5;
            else if (placeNum == 2)
                return 3;
            else 
                return 1;
        }
        else if (bracketNum == 7 || bracketNum == 6)
        {
            if (placeNum == 8)
                return 150;
            else if (placeNum == 7)
                return 75;
            else if (placeNum == 6)
                return 35;
            else if (placeNum == 5)
                return 15;
            else if (placeNum == 4)
                return 8;
            else if (placeNum == 3)
                return 5;
            else if (placeNum == 2)
                return 3;
            else
                return 1;
        }
        else if (bracketNum == 5 || bracketNum == 4)
        {
            if (placeNum == 8)
                return 100;
            else if (placeNum == 7)
                return 50;
            else if (placeNum == 6)
                return 25;
            else if (placeNum == 5)
                return 10;
            else if (placeNum == 4)
                return 5;
            else if (placeNum == 3)
                return 3;
            else if (placeNum == 2)
                return 2;
            else
                return 1;
        }
        else if (bracketNum == 3 || bracketNum == 2)
        {
            if (placeNum == 8)
                return 50;
            else if (placeNum == 7)
                return 25;
            else if (placeNum == 6)
                return 15;
            else if (placeNum == 5)
                return 7;
            else if (placeNum == 4)
                return 4;
            else if (placeNum == 3)
                return 3;
            else if (placeNum == 2)
                return 2;
            else
                return 1;
        }
        else
        {
            // Bracket 1, and any number outside 2 to 9, uses the narrowest tiers, with tier 8
            // ending at place 10.
            if (placeNum == 8)
                return 10;
            else if (placeNum == 7)
                return 7;
            else if (placeNum == 6)
                return 6;
            else if (placeNum == 5)
                return 5;
            else if (placeNum == 4)
                return 4;
            else if (placeNum == 3)
                return 3;
            else if (placeNum == 2)
                return 2;
            else
                return 1;
        }
    }

}
