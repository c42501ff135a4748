/*
 * Fetches five PlayFab leaderboards and shows them as tabs, marking the local player's row.
 * updateLeaderboards clears twenty parallel lists and sends one request per statistic. Each
 * request's callback fills its four lists and then sends a second request: either the rows after
 * the top 25, or the rows around the local player. A ranking's loaded flag is set only when that
 * second request answers, or when either request fails. Update polls these flags while the loading
 * panel is up and calls refreshTable, which draws the selected tab's cached rows into listCells
 * through updateTableCell.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine;

using PlayFab;
using PlayFab.ClientModels;

using System;

/// <summary>
/// Needs its inspector fields set: the two panels, the title and season texts, five tab buttons,
/// youCell, and enough cells in listCells for the longest list a tab can hold.
/// </summary>
public class LeaderboardsNew : MonoBehaviour
{
    /// <summary>
    /// Shown in place of the table when LoginManager reports no PlayFab connection; no request is
    /// sent in that case.
    /// </summary>
    public GameObject notConnectedPanel;
    
    /// <summary>
    /// Turned on when a fetch starts and turned off only when refreshTable redraws, so while it is
    /// active it also means the table is still waiting for results.
    /// </summary>
    public GameObject loadingPanel;
    /// <summary>
    /// Filled from the Version of the first statistic's leaderboard, so the other four rankings do
    /// not change it.
    /// </summary>
    public Text seasonText;
    /// <summary>
    /// Counts the days left in the current calendar month of the game's server time.
    /// </summary>
    public Text endSeasonText;
    /// <summary>
    /// The five tab buttons map to tabs 1 to 5 in order; clickedButton recolours them to show the
    /// selected one.
    /// </summary>
    public GameObject button1;
    public GameObject button2;
    public GameObject button3;
    public GameObject button4;
    public GameObject button5;
    /// <summary>
    /// Selected tab, 1 to 5, used to choose which set of lists refreshTable draws. Any other value
    /// matches no branch, so refreshTable hides every cell and draws nothing.
    /// </summary>
    private int onButton;



    /// <summary>
    /// Set by refreshTable to the statistic name of the selected tab.
    /// </summary>
    public Text leaderboardsTitle;

    /// <summary>
    /// Moved onto the local player's row when that row is drawn; when the row is not drawn, it
    /// stays where it was last placed.
    /// </summary>
    public GameObject youCell;
    /// <summary>
    /// Row i of the drawn tab goes into listCells[i]. The list must therefore hold at least as many
    /// cells as the longest list, which can reach 34 here (25 top rows plus 9 follow-up rows).
    /// </summary>
    public List<GameObject> listCells;

    /// <summary>
    /// Each ranking keeps four parallel lists: index i in Pos, Name, Id and Val describes the same
    /// entry, and every block that adds an entry appends to all four. Pos is 1-based for display.
    /// </summary>
    private List<int> listHighestWavePos = new List<int>();
    private List<string> listHighestWaveName = new List<string>();
    private List<string> listHighestWaveId = new List<string>();
    private List<int> listHighestWaveVal = new List<int>();

    /// <summary>
    /// Parallel lists for tab 2, filled the same way as the tab 1 lists.
    /// </summary>
    private List<int> listTotalWavesPos = new List<int>();
    private List<string> listTotalWavesName = new List<string>();
    private List<string> listTotalWavesId = new List<string>();
    private List<int> listTotalWavesVal =  new List<int>();

    /// <summary>
    /// Parallel lists for tab 3.
    /// </summary>
    private List<int> listTotalScorePos = new List<int>();
    private List<string> listTotalScoreName = new List<string>();
    private List<string> listTotalScoreId = new List<string>();
    private List<int> listTotalScoreVal = new List<int>();

    /// <summary>
    /// Parallel lists for tab 4.
    /// </summary>
    private List<int> listPrestigesPos = new List<int>();
    private List<string> listPrestigesName = new List<string>();
    private List<string> listPrestigesId = new List<string>();
    private List<int> listPrestigesVal = new List<int>();

    /// <summary>
    /// Parallel lists for tab 5.
    /// </summary>
    private List<int> listEnemiesKilledPos = new List<int>();
    private List<string> listEnemiesKilledName = new List<string>();
    private List<string> listEnemiesKilledId = new List<string>();
    private List<int> listEnemiesKilledVal = new List<int>();

    /// <summary>
    /// The loadedN flags are set once ranking N's fetch has answered, with its rows or with an
    /// error. Update waits until all five are set before it redraws.
    /// </summary>
    private bool loaded1;
    /// <summary>
    /// Each flag is reset to false at the start of updateLeaderboards.
    /// </summary>
    private bool loaded2;
    private bool loaded3;
    private bool loaded4;
    private bool loaded5;

    //For checking if in top 25
    private bool inTop1;
    /// <summary>
    /// Each flag is set when the local player's id appears anywhere in the first request's up to 29
    /// entries. That includes zero-based positions 25 to 28, which are not stored. The flag decides
    /// which follow-up request is sent.
    /// </summary>
    private bool inTop2;
    private bool inTop3;
    private bool inTop4;
    private bool inTop5;

    
    /// <summary>
    /// Makes the first tab the default selection.
    /// </summary>
    private void Start()
    {
        onButton = 1;
    }

    /// <summary>
    /// Runs each time the object is enabled, so reopening the panel either redraws from the cache
    /// or refetches if the shared timer has run out.
    /// </summary>
    private void OnEnable()
    {
        // Without a PlayFab connection no fetch is attempted; the lists keep whatever an earlier
        // fetch stored.
        if(LoginManager.Instance.isConnectedPlayfab)
        {
            notConnectedPanel.SetActive(false);
            refreshTable();
        } else
        {
            notConnectedPanel.SetActive(true);
        }
    }

    /// <summary>
    /// _num is the tab to show. All five buttons are recoloured each time, so when _num is 1 to 5
    /// exactly one button is yellow and the other four are green.
    /// </summary>
    public void clickedButton(int _num)
    {
        onButton = _num;

        if(onButton == 1)
        {
            UIManager.Instance.changeButtonColorV2(button1, "yellow", true);
        } else
        {
            UIManager.Instance.changeButtonColorV2(button1, "green", true);
        }

        if (onButton == 2)
        {
            UIManager.Instance.changeButtonColorV2(button2, "yellow", true);
        }
        else
        {
            UIManager.Instance.changeButtonColorV2(button2, "green", true);
        }

        if (onButton == 3)
        {
            UIManager.Instance.changeButtonColorV2(button3, "yellow", true);
        }
        else
        {
            UIManager.Instance.changeButtonColorV2(button3, "green", true);
        }

        if (onButton == 4)
        {
            UIManager.Instance.changeButtonColorV2(button4, "yellow", true);
        }
        else
        {
            UIManager.Instance.changeButtonColorV2(button4, "green", true);
        }

        if (onButton == 5)
        {
            UIManager.Instance.changeButtonColorV2(button5, "yellow", true);
        }
        else
        {
            UIManager.Instance.changeButtonColorV2(button5, "green", true);
        }

        // If the cache is fresh and complete, this redraws the new tab at once with no network
        // call. Otherwise Update redraws when the pending fetch finishes.
        refreshTable();
    }

    /// <summary>
    /// Fetches fresh data only when at least 120 seconds have passed on the shared timer. Otherwise,
    /// once all five fetches have answered, it redraws the current tab from the cached lists and
    /// hides the loading panel; cells past the tab's rows are hidden.
    /// </summary>
    private void refreshTable()
    {
        // The timer check comes first, so an expired timer starts a new fetch even when complete
        // cached data exists; the redraw then waits for Update.
        if(UIManager.Instance.updateLeaderboardTimer >= 2 * 60)
        {
            updateLeaderboards();
        } else if (loaded1 && loaded2 && loaded3 && loaded4 && loaded5)
        {
            // Every cell is hidden first, so a tab with fewer rows than the last one drawn leaves
            // no old rows visible.
            foreach (GameObject cell in listCells)
            {
                cell.SetActive(false);
            }
            // Each branch uses the same statistic name as its requests for the title, then draws
            // the rows of its own four lists in order.
            if (onButton == 1)
            {
                leaderboardsTitle.text = "最 高 几 率 ";
                // The loop runs over the Pos list's count and reads the other three lists at the
                // same index, which depends on the four lists staying the same length.
                for (int i = 0; i < listHighestWavePos.Count; i++)
                {
                    updateTableCell(listCells[i], listHighestWavePos[i], listHighestWaveName[i], listHighestWaveId[i], listHighestWaveVal[i]);
                }
            }
            else if (onButton == 2)
            {
                leaderboardsTitle.text = "总 回 合 ";
                // Same drawing loop for tab 2.
                for (int i = 0; i < listTotalWavesPos.Count; i++)
                {
                    updateTableCell(listCells[i], listTotalWavesPos[i], listTotalWavesName[i], listTotalWavesId[i], listTotalWavesVal[i]);
                }
            }
            else if (onButton == 3)
            {
                leaderboardsTitle.text = "总 分 数 ";
                // Same drawing loop for tab 3.
                for (int i = 0; i < listTotalScorePos.Count; i++)
                {
                    updateTableCell(listCells[i], listTotalScorePos[i], listTotalScoreName[i], listTotalScoreId[i], listTotalScoreVal[i]);
                }
            }
            else if (onButton == 4)
            {
                leaderboardsTitle.text = "总 声 望 ";
                // Same drawing loop for tab 4.
                for (int i = 0; i < listPrestigesPos.Count; i++)
                {
                    updateTableCell(listCells[i], listPrestigesPos[i], listPrestigesName[i], listPrestigesId[i], listPrestigesVal[i]);
                }
            }
            else if (onButton == 5)
            {
                leaderboardsTitle.text = "击 杀 敌 人 ";
                // Same drawing loop for tab 5.
                for (int i = 0; i < listEnemiesKilledPos.Count; i++)
                {
                    updateTableCell(listCells[i], listEnemiesKilledPos[i], listEnemiesKilledName[i], listEnemiesKilledId[i], listEnemiesKilledVal[i]);
                }
            }
            // Hiding the loading panel here also makes Update's condition false, so the per-frame
            // polling stops after this redraw.
            loadingPanel.SetActive(false);
        }
    }

    /// <summary>
    /// Resets all state and then sends the five first-stage requests. Their callbacks run later and
    /// only append to lists and set flags; none of them redraws the table.
    /// </summary>
    private void updateLeaderboards()
    {
        // While this panel is active, Update keeps checking whether all five rankings have
        // answered.
        loadingPanel.SetActive(true);
        // Resetting the shared timer means refreshTable calls during the next 120 units draw from
        // the cache instead of fetching again.
        UIManager.Instance.updateLeaderboardTimer = 0;
        // Cleared so that Update and refreshTable never draw a ranking whose follow-up rows are
        // still in flight.
        loaded1 = false;
        loaded2 = false;
        loaded3 = false;
        loaded4 = false;
        loaded5 = false;
        // Cleared before any request, because the callbacks only ever set these flags to true.
        inTop1 = false;
        inTop2 = false;
        inTop3 = false;
        inTop4 = false;
        inTop5 = false;

        // The lists must be emptied before the requests go out, because every callback appends;
        // stale rows would otherwise come before the new ones.
        listHighestWavePos.Clear();
        listHighestWaveName.Clear();
        listHighestWaveId.Clear();
        listHighestWaveVal.Clear();

        listTotalWavesPos.Clear();
        listTotalWavesName.Clear();
        listTotalWavesId.Clear();
        listTotalWavesVal.Clear();

        listTotalScorePos.Clear();
        listTotalScoreName.Clear();
        listTotalScoreId.Clear();
        listTotalScoreVal.Clear();

        listPrestigesPos.Clear();
        listPrestigesName.Clear();
        listPrestigesId.Clear();
        listPrestigesVal.Clear();

        listEnemiesKilledPos.Clear();
        listEnemiesKilledName.Clear();
        listEnemiesKilledId.Clear();
        listEnemiesKilledVal.Clear();

        // Asks for zero-based positions 0 to 28 of the first statistic. Only 0 to 24 are stored;
        // the extra entries serve only the inTop check.
        var req1 = new GetLeaderboardRequest
        {
            StatisticName = "最 高 几 率 ",
            StartPosition = 0,
            MaxResultsCount = 29
        };
        // The success callback runs asynchronously, after this method has returned and after the
        // other four requests have been sent.
        PlayFabClientAPI.GetLeaderboard(req1,
        result =>
        {
            // The season label uses the version of this one statistic only.
            seasonText.text = "Season " + result.Version;
            // Formatting the server time to a date string and parsing it back keeps only the year,
            // month and day, dropping the time of day.
            DateTime now = DateTime.ParseExact(GameManager.Instance.currServerTime.ToString("yyyy/MM/dd"), "yyyy/MM/dd", null);
             
            int NumberOfDaysInMonth = DateTime.DaysInMonth(now.Year, now.Month);
            // Example: on day 12 of a 30-day month this shows "Ends in 18 days"; on the last day
            // of the month it shows 0.
            endSeasonText.text = "Ends in " + (NumberOfDaysInMonth-now.Day) + " days";

            foreach (var player in result.Leaderboard)
            {
                // Positions are zero-based, so this keeps 0 to 24, which become display rows 1 to
                // 25.
                if (player.Position < 25)
                {
                    // Example: the leader at position 0 is stored as 1.
                    listHighestWavePos.Add(player.Position + 1);
                    // When a player has no display name, their PlayFab id is shown as the name;
                    // the Id list still holds the id for matching.
                    if (player.DisplayName != null)
                    {
                        listHighestWaveName.Add(player.DisplayName);
                    } else
                    {
                        listHighestWaveName.Add(player.PlayFabId);
                    }
                    listHighestWaveId.Add(player.PlayFabId);
                    listHighestWaveVal.Add(player.StatValue);
                }

                // This runs for every returned entry, including the unstored positions 25 to 28.
                if(player.PlayFabId == LoginManager.Instance.playFabID)
                {
                    inTop1 = true;
                }
            }

            // Exactly one follow-up request is sent per ranking, and its answer is what completes
            // the ranking.
            if(!inTop1) //not in top, we need updated info
            {
                // Asks for 9 entries around the local player. They are appended after the 25 top
                // rows, so the displayed positions can jump, for example from 25 to 310.
                var req11 = new GetLeaderboardAroundPlayerRequest()
                {
                    PlayFabId = LoginManager.Instance.playFabID,
                    StatisticName = "最 高 几 率 ",
                    MaxResultsCount = 9
                };
                PlayFabClientAPI.GetLeaderboardAroundPlayer(req11,
                   result2 =>
                   {
                       foreach (var player in result2.Leaderboard)
                       {
                           listHighestWavePos.Add(player.Position + 1);
                           if (player.DisplayName != null)
                           {
                               listHighestWaveName.Add(player.DisplayName);
                           }
                           else
                           {
                               listHighestWaveName.Add(player.PlayFabId);
                           }
                           listHighestWaveId.Add(player.PlayFabId);
                           listHighestWaveVal.Add(player.StatValue);
                       }
                       // On the success path the flag is set only here, after the follow-up rows
                       // have been appended.
                       loaded1 = true;
                   },
                    error2 =>
                    {
                        // A failed follow-up still marks the ranking as answered, so the table is
                        // drawn with just the top rows and Update is not left waiting.
                        loaded1 = true;
                    });
            } else //in top
            {
                // Asks for zero-based positions 25 to 33, shown as 26 to 34. These follow straight
                // after the top 25, so the tab reads as one continuous list of up to 34 rows.
                var req12 = new GetLeaderboardRequest
                {
                    StatisticName = "最 高 几 率 ",
                    StartPosition = 25,
                    MaxResultsCount = 9
                };
                PlayFabClientAPI.GetLeaderboard(req12,
                    result2 =>
                    {
                        foreach (var player in result2.Leaderboard)
                        {
                            listHighestWavePos.Add(player.Position + 1);
                            if (player.DisplayName != null)
                            {
                                listHighestWaveName.Add(player.DisplayName);
                            }
                            else
                            {
                                listHighestWaveName.Add(player.PlayFabId);
                            }
                            listHighestWaveId.Add(player.PlayFabId);
                            listHighestWaveVal.Add(player.StatValue);
                        }
                        loaded1 = true;
                    },
                    error2 =>
                    {
                        // A failed follow-up here also leaves only the top 25 rows for this tab.
                        loaded1 = true;
                    });
            }
        },
            error =>
            {
                // If the first request fails, this tab's lists stay empty and the season texts
                // keep their earlier values; the flag is still set so the other tabs can be drawn.
                loaded1 = true;
            });


        // The second statistic follows the same two-stage pattern, without touching the season
        // texts.
        var req2 = new GetLeaderboardRequest
        {
            StatisticName = "总 回 合 ",
            StartPosition = 0,
            MaxResultsCount = 29
        };
        PlayFabClientAPI.GetLeaderboard(req2,
        result =>
        {
            foreach (var player in result.Leaderboard)
            {
                if (player.Position < 25)
                {
                    listTotalWavesPos.Add(player.Position + 1);
                    if (player.DisplayName != null)
                    {
                        listTotalWavesName.Add(player.DisplayName);
                    }
                    else
                    {
                        listTotalWavesName.Add(player.PlayFabId);
                    }
                    listTotalWavesId.Add(player.PlayFabId);
                    listTotalWavesVal.Add(player.StatValue);
                }

                if (player.PlayFabId == LoginManager.Instance.playFabID)
                {
                    inTop2 = true;
                }
            }

            // Chooses the around-player follow-up or the positions 25 to 33 follow-up for tab 2,
            // as for tab 1.
            if (!inTop2)
            {
                var req21 = new GetLeaderboardAroundPlayerRequest()
                {
                    PlayFabId = LoginManager.Instance.playFabID,
                    StatisticName = "总 回 合 ",
                    MaxResultsCount = 9
                };
                PlayFabClientAPI.GetLeaderboardAroundPlayer(req21,
                   result2 =>
                   {
                       foreach (var player in result2.Leaderboard)
                       {
                           listTotalWavesPos.Add(player.Position + 1);
                           if (player.DisplayName != null)
                           {
                               listTotalWavesName.Add(player.DisplayName);
                           }
                           else
                           {
                               listTotalWavesName.Add(player.PlayFabId);
                           }
                           listTotalWavesId.Add(player.PlayFabId);
                           listTotalWavesVal.Add(player.StatValue);
                       }
                       // The second statistic is marked answered only after its follow-up rows are
                       // in.
                       loaded2 = true;
                   },
                    error2 =>
                    {
                        loaded2 = true;
                    });
            }
            else //in top
            {
                var req22 = new GetLeaderboardRequest
                {
                    StatisticName = "总 回 合 ",
                    StartPosition = 25,
                    MaxResultsCount = 9
                };
                PlayFabClientAPI.GetLeaderboard(req22,
                    result2 =>
                    {
                        foreach (var player in result2.Leaderboard)
                        {
                            listTotalWavesPos.Add(player.Position + 1);
                            if (player.DisplayName != null)
                            {
                                listTotalWavesName.Add(player.DisplayName);
                            }
                            else
                            {
                                listTotalWavesName.Add(player.PlayFabId);
                            }
                            listTotalWavesId.Add(player.PlayFabId);
                            listTotalWavesVal.Add(player.StatValue);
                        }
                        loaded2 = true;
                    },
                    error2 =>
                    {
                        loaded2 = true;
                    });
            }
        },
            error =>
            {
                // A first-stage failure leaves tab 2 empty but still counts as an answer.
                loaded2 = true;
            });


        // The third statistic uses the same two-stage fetch into its own four lists.
        var req3 = new GetLeaderboardRequest
        {
            StatisticName = "总 分 数 ",
            StartPosition = 0,
            MaxResultsCount = 29
        };
        PlayFabClientAPI.GetLeaderboard(req3,
        result =>
        {
            foreach (var player in result.Leaderboard)
            {
                if (player.Position < 25)
                {
                    listTotalScorePos.Add(player.Position + 1);
                    if (player.DisplayName != null)
                    {
                        listTotalScoreName.Add(player.DisplayName);
                    }
                    else
                    {
                        listTotalScoreName.Add(player.PlayFabId);
                    }
                    listTotalScoreId.Add(player.PlayFabId);
                    listTotalScoreVal.Add(player.StatValue);
                }

                if (player.PlayFabId == LoginManager.Instance.playFabID)
                {
                    inTop3 = true;
                }
            }

            // The follow-up choice for tab 3 depends on inTop3 as set in the loop above.
            if (!inTop3)
            {
                var req31 = new GetLeaderboardAroundPlayerRequest()
                {
                    PlayFabId = LoginManager.Instance.playFabID,
                    StatisticName = "总 分 数 ",
                    MaxResultsCount = 9
                };
                PlayFabClientAPI.GetLeaderboardAroundPlayer(req31,
                   result2 =>
                   {
                       foreach (var player in result2.Leaderboard)
                       {
                           listTotalScorePos.Add(player.Position + 1);
                           if (player.DisplayName != null)
                           {
                               listTotalScoreName.Add(player.DisplayName);
                           }
                           else
                           {
                               listTotalScoreName.Add(player.PlayFabId);
                           }
                           listTotalScoreId.Add(player.PlayFabId);
                           listTotalScoreVal.Add(player.StatValue);
                       }
                       loaded3 = true;
                   },
                    error2 =>
                    {
                        loaded3 = true;
                    });
            }
            else //in top
            {
                var req32 = new GetLeaderboardRequest
                {
                    StatisticName = "总 分 数 ",
                    StartPosition = 25,
                    MaxResultsCount = 9
                };
                PlayFabClientAPI.GetLeaderboard(req32,
                    result2 =>
                    {
                        foreach (var player in result2.Leaderboard)
                        {
                            listTotalScorePos.Add(player.Position + 1);
                            if (player.DisplayName != null)
                            {
                                listTotalScoreName.Add(player.DisplayName);
                            }
                            else
                            {
                                listTotalScoreName.Add(player.PlayFabId);
                            }
                            listTotalScoreId.Add(player.PlayFabId);
                            listTotalScoreVal.Add(player.StatValue);
                        }
                        loaded3 = true;
                    },
                    error2 =>
                    {
                        loaded3 = true;
                    });
            }
        },
            error =>
            {
                // A first-stage failure leaves tab 3 empty but still counts as an answer.
                loaded3 = true;
            });


        // The fourth statistic uses the same two-stage fetch into its own four lists.
        var req4 = new GetLeaderboardRequest
        {
            StatisticName = "总 声 望 ",
            StartPosition = 0,
            MaxResultsCount = 29
        };
        PlayFabClientAPI.GetLeaderboard(req4,
        result =>
        {
            foreach (var player in result.Leaderboard)
            {
                if (player.Position < 25)
                {
                    listPrestigesPos.Add(player.Position + 1);
                    if (player.DisplayName != null)
                    {
                        listPrestigesName.Add(player.DisplayName);
                    }
                    else
                    {
                        listPrestigesName.Add(player.PlayFabId);
                    }
                    listPrestigesId.Add(player.PlayFabId);
                    listPrestigesVal.Add(player.StatValue);
                }

                if (player.PlayFabId == LoginManager.Instance.playFabID)
                {
                    inTop4 = true;
                }
            }

            // The follow-up choice for tab 4 depends on inTop4.
            if (!inTop4)
            {
                var req41 = new GetLeaderboardAroundPlayerRequest()
                {
                    PlayFabId = LoginManager.Instance.playFabID,
                    StatisticName = "总 声 望 ",
                    MaxResultsCount = 9
                };
                PlayFabClientAPI.GetLeaderboardAroundPlayer(req41,
                   result2 =>
                   {
                       foreach (var player in result2.Leaderboard)
                       {
                           listPrestigesPos.Add(player.Position + 1);
                           if (player.DisplayName != null)
                           {
                               listPrestigesName.Add(player.DisplayName);
                           }
                           else
                           {
                               listPrestigesName.Add(player.PlayFabId);
                           }
                           listPrestigesId.Add(player.PlayFabId);
                           listPrestigesVal.Add(player.StatValue);
                       }
                       loaded4 = true;
                   },
                    error2 =>
                    {
                        loaded4 = true;
                    });
            }
            else //in top
            {
                var req42 = new GetLeaderboardRequest
                {
                    StatisticName = "总 声 望 ",
                    StartPosition = 25,
                    MaxResultsCount = 9
                };
                PlayFabClientAPI.GetLeaderboard(req42,
                    result2 =>
                    {
                        foreach (var player in result2.Leaderboard)
                        {
                            listPrestigesPos.Add(player.Position + 1);
                            if (player.DisplayName != null)
                            {
                                listPrestigesName.Add(player.DisplayName);
                            }
                            else
                            {
                                listPrestigesName.Add(player.PlayFabId);
                            }
                            listPrestigesId.Add(player.PlayFabId);
                            listPrestigesVal.Add(player.StatValue);
                        }
                        loaded4 = true;
                    },
                    error2 =>
                    {
                        loaded4 = true;
                    });
            }
        },
            error =>
            {
                // A first-stage failure leaves tab 4 empty but still counts as an answer.
                loaded4 = true;
            });

        // The fifth statistic uses the same two-stage fetch into its own four lists.
        var req5 = new GetLeaderboardRequest
        {
            StatisticName = "击 杀 敌 人 ",
            StartPosition = 0,
            MaxResultsCount = 29
        };
        PlayFabClientAPI.GetLeaderboard(req5,
        result =>
        {
            foreach (var player in result.Leaderboard)
            {
                if (player.Position < 25)
                {
                    listEnemiesKilledPos.Add(player.Position + 1);
                    if (player.DisplayName != null)
                    {
                        listEnemiesKilledName.Add(player.DisplayName);
                    }
                    else
                    {
                        listEnemiesKilledName.Add(player.PlayFabId);
                    }
                    listEnemiesKilledId.Add(player.PlayFabId);
                    listEnemiesKilledVal.Add(player.StatValue);
                }

                if (player.PlayFabId == LoginManager.Instance.playFabID)
                {
                    inTop5 = true;
                }
            }

            // The follow-up choice for tab 5 depends on inTop5.
            if (!inTop5)
            {
                var req51 = new GetLeaderboardAroundPlayerRequest()
                {
                    PlayFabId = LoginManager.Instance.playFabID,
                    StatisticName = "击 杀 敌 人 ",
                    MaxResultsCount = 9
                };
                PlayFabClientAPI.GetLeaderboardAroundPlayer(req51,
                   result2 =>
                   {
                       foreach (var player in result2.Leaderboard)
                       {
                           listEnemiesKilledPos.Add(player.Position + 1);
                           if (player.DisplayName != null)
                           {
                               listEnemiesKilledName.Add(player.DisplayName);
                           }
                           else
                           {
                               listEnemiesKilledName.Add(player.PlayFabId);
                           }
                           listEnemiesKilledId.Add(player.PlayFabId);
                           listEnemiesKilledVal.Add(player.StatValue);
                       }
                       loaded5 = true;
                   },
                    error2 =>
                    {
                        loaded5 = true;
                    });
            }
            else //in top
            {
                var req52 = new GetLeaderboardRequest
                {
                    StatisticName = "击 杀 敌 人 ",
                    StartPosition = 25,
                    MaxResultsCount = 9
                };
                PlayFabClientAPI.GetLeaderboard(req52,
                    result2 =>
                    {
                        foreach (var player in result2.Leaderboard)
                        {
                            listEnemiesKilledPos.Add(player.Position + 1);
                            if (player.DisplayName != null)
                            {
                                listEnemiesKilledName.Add(player.DisplayName);
                            }
                            else
                            {
                                listEnemiesKilledName.Add(player.PlayFabId);
                            }
                            listEnemiesKilledId.Add(player.PlayFabId);
                            listEnemiesKilledVal.Add(player.StatValue);
                        }
                        loaded5 = true;
                    },
                    error2 =>
                    {
                        loaded5 = true;
                    });
            }
        },
            error =>
            {
                // A first-stage failure leaves tab 5 empty but still counts as an answer.
                loaded5 = true;
            });

    }

    /// <summary>
    /// Expects each cell to have the place text on its first child's first child, the name text on
    /// its second child and the score text on its third child.
    /// </summary>
    private void updateTableCell(GameObject _cell, int _place, string _name, string _id, int _score)
    {
        Text placeTxt = _cell.transform.GetChild(0).gameObject.transform.GetChild(0).gameObject.GetComponent<Text>();
        Text nameTxt = _cell.transform.GetChild(1).gameObject.GetComponent<Text>();
        Text scoreTxt = _cell.transform.GetChild(2).gameObject.GetComponent<Text>();
        // Cells are shown here one by one, since refreshTable has just hidden them all.
        _cell.SetActive(true);

        // "n0" adds group separators and drops decimals; for example 12345 becomes "12,345" in a
        // culture that uses commas.
        placeTxt.text = _place.ToString("n0");
        nameTxt.text = _name;
        scoreTxt.text = _score.ToString("n0");
        
        // Matching is done on the id rather than the name, because the name may be a display name
        // or an id fallback.
        if(_id == LoginManager.Instance.playFabID)
        {
            // Moves the marker to the matched cell's position, raised by 3 units. If the player's
            // id appears more than once in a tab, the last matching row drawn wins.
            youCell.transform.localPosition = new Vector3(_cell.transform.localPosition.x, _cell.transform.localPosition.y + 3, _cell.transform.localPosition.z);
        }
    }

    /// <summary>
    /// Polling is needed because the fetch callbacks only set flags and never redraw the table
    /// themselves.
    /// </summary>
    private void Update()
    {
        // Each of the five rankings must have answered before the table is redrawn.
        if(loaded1 && loaded2 && loaded3 && loaded4 && loaded5 && loadingPanel.activeSelf)
        {
            refreshTable();
        }
    }
}
