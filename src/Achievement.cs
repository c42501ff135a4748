/*
 * Holds one achievement's progress and level, turns them into a JSON string and back with Unity's
 * JsonUtility, and on each claim pays gems and looks up the next target. currAmt is never changed
 * here; AchievementCell compares it with nextAmt to enable its claim button, calls claimReward,
 * and redraws, while AchievementManager scans a list of these components for any that can be
 * claimed. Targets are absolute totals kept in per-achNum tables indexed by the level just
 * reached, so progress carries over from one level to the next. The UI treats level 10 as maxed,
 * and the target tables stop at level 9.
 */
using UnityEngine;

public class Achievement : MonoBehaviour {
    /// <summary>
    /// Selects which target table claimReward reads; tables exist for 0 through 25, and any other
    /// value still pays gems on a claim but leaves nextAmt as it was.
    /// </summary>
    public int achNum;
    /// <summary>
    /// Number of rewards claimed so far; AchievementCell lights one star per level and shows the
    /// achievement as maxed from 10 on.
    /// </summary>
    public int level;
    /// <summary>
    /// Progress toward nextAmt; claimReward never resets it, so each new target must be reached as
    /// a running total.
    /// </summary>
    public double currAmt;
    /// <summary>
    /// Target that currAmt must reach; AchievementCell and AchievementManager both treat currAmt
    /// &gt;= nextAmt with level below 10 as claimable.
    /// </summary>
    public double nextAmt;

    void Start() {
        
    }

    /// <summary>
    /// Returns the state that loadData reads back; the two calls are meant to be used as a pair.
    /// </summary>
    public string saveData() {
        // JsonUtility writes the component's serializable public fields, so achNum, level, currAmt
        // and nextAmt make up the saved string.
        return JsonUtility.ToJson(this);
    }

    /// <summary>
    /// Restores state written by saveData into this existing component.
    /// </summary>
    public void loadData(string _loadData) {
        // Only the exact empty string is skipped; the component then keeps the field values it
        // already had, such as those set in the inspector.
        if (_loadData != string.Empty) {//check for empty save data string
            // FromJsonOverwrite writes into this instance rather than creating a new one; any
            // field missing from the JSON keeps its current value.
            JsonUtility.FromJsonOverwrite(_loadData, this);
        }
    }

    /// <summary>
    /// Claims the current level's reward. It does no completion check itself: AchievementCell only
    /// enables the button that calls it when level is below 10 and currAmt &gt;= nextAmt.
    /// </summary>
    public void claimReward() {
        // Increment comes first, so both lookups below use the new level: a claim at level 0 pays
        // the level-1 reward of 5 gems and sets the level-1 target.
        level++;

        // Reward is 5 gems times the new level, e.g. a claim at level 3 moves to 4 and adds 20; a
        // level above 10 matches no branch and pays nothing.
        if (level == 1) {
            GameManager.Instance.gemsAmt += 5;
        } else if (level == 2) {
            GameManager.Instance.gemsAmt += 10;
        } else if (level == 3) {
            GameManager.Instance.gemsAmt += 15;
        } else if (level == 4) {
            GameManager.Instance.gemsAmt += 20;
        } else if (level == 5) {
            GameManager.Instance.gemsAmt += 25;
        } else if (level == 6) {
            GameManager.Instance.gemsAmt += 30;
        } else if (level == 7) {
            GameManager.Instance.gemsAmt += 35;
        } else if (level == 8) {
            GameManager.Instance.gemsAmt += 40;
        } else if (level == 9) {
            GameManager.Instance.gemsAmt += 45;
        } else if (level == 10) {
            // The level-10 claim pays the largest reward, 50 gems, and no target table has a
            // level-10 entry, so nextAmt keeps its level-9 value.
            GameManager.Instance.gemsAmt += 50;
        }


        //1st time
        if (achNum == 0) {
            // achNum 0 targets are seconds, which AchievementCell formats as a TimeSpan: 4 * 60 *
            // 60 = 14400 appears as "0d 4h 0m 0s". The products are computed in int and stay
            // small, the largest being 432000.
            if (level == 1) {
                nextAmt = 4 * 60 * 60;
            } else if (level == 2) {
                nextAmt = 12 * 60 * 60;
            } else if (level == 3) {
                nextAmt = 24 * 60 * 60;
            } else if (level == 4) {
                nextAmt = 36 * 60 * 60;
            } else if (level == 5) {
                nextAmt = 48 * 60 * 60;
            } else if (level == 6) {
                nextAmt = 60 * 60 * 60;
            } else if (level == 7) {
                nextAmt = 72 * 60 * 60;
            } else if (level == 8) {
                nextAmt = 96 * 60 * 60;
            } else if (level == 9) {
                // After the level-9 target of 120 * 60 * 60 = 432000 seconds is met and claimed,
                // level becomes 10 and this table is not consulted again.
                nextAmt = 120 * 60 * 60;
            }
        } else if (achNum == 1) {
            // Because currAmt is cumulative, one claim can leave the next target already met. With
            // currAmt 30 at level 1, a claim sets the target to 10 and it is still met; the next
            // claim sets 25, still met; the one after sets 50, which stops further claims.
            if (level == 1) {
                nextAmt = 5;
            } else if (level == 2) {
                nextAmt = 10;
            } else if (level == 3) {
                nextAmt = 25;
            } else if (level == 4) {
                nextAmt = 50;
            } else if (level == 5) {
                nextAmt = 100;
            } else if (level == 6) {
                nextAmt = 200;
            } else if (level == 7) {
                nextAmt = 300;
            } else if (level == 8) {
                nextAmt = 400;
            } else if (level == 9) {
                nextAmt = 500;
            }
        } else if (achNum == 2) {
            // Every table in this method rises strictly with level. Here the targets climb from 5
            // at level 1 to 500 at level 9, a factor of 100.
            if (level == 1) {
                nextAmt = 5;
            } else if (level == 2) {
                nextAmt = 10;
            } else if (level == 3) {
                nextAmt = 20;
            } else if (level == 4) {
                nextAmt = 40;
            } else if (level == 5) {
                nextAmt = 75;
            } else if (level == 6) {
                nextAmt = 125;
            } else if (level == 7) {
                nextAmt = 200;
            } else if (level == 8) {
                nextAmt = 350;
            } else if (level == 9) {
                nextAmt = 500;
            }
        } else if (achNum == 3) {
            // Targets run from 100 to 4000, a factor of 40 over nine levels.
            if (level == 1) {
                nextAmt = 100;
            } else if (level == 2) {
                nextAmt = 250;
            } else if (level == 3) {
                nextAmt = 500;
            } else if (level == 4) {
                nextAmt = 1000;
            } else if (level == 5) {
                nextAmt = 1500;
            } else if (level == 6) {
                nextAmt = 2000;
            } else if (level == 7) {
                nextAmt = 2500;
            } else if (level == 8) {
                nextAmt = 3250;
            } else if (level == 9) {
                nextAmt = 4000;
            }
        } else if (achNum == 4) {
            // Targets grow roughly threefold to fivefold per level, from 1500 to 10,000,000.
            if (level == 1) {
                nextAmt = 1500;
            } else if (level == 2) {
                nextAmt = 5000;
            } else if (level == 3) {
                nextAmt = 25000;
            } else if (level == 4) {
                nextAmt = 75000;
            } else if (level == 5) {
                nextAmt = 250000;
            } else if (level == 6) {
                nextAmt = 1000000;
            } else if (level == 7) {
                nextAmt = 2500000;
            } else if (level == 8) {
                nextAmt = 5000000;
            } else if (level == 9) {
                nextAmt = 10000000;
            }
        } else if (achNum == 5) {
            // Targets run from 150 at level 1 to 1,000,000 at level 9.
            if (level == 1) {
                nextAmt = 150;
            } else if (level == 2) {
                nextAmt = 500;
            } else if (level == 3) {
                nextAmt = 2500;
            } else if (level == 4) {
                nextAmt = 10000;
            } else if (level == 5) {
                nextAmt = 50000;
            } else if (level == 6) {
                nextAmt = 100000;
            } else if (level == 7) {
                nextAmt = 250000;
            } else if (level == 8) {
                nextAmt = 500000;
            } else if (level == 9) {
                nextAmt = 1000000;
            }
        } else if (achNum == 6) {
            // Same values as achNum 4 through level 6, then steeper: 5,000,000, 25,000,000 and
            // 75,000,000.
            if (level == 1) {
                nextAmt = 1000;
            } else if (level == 2) {
                nextAmt = 5000;
            } else if (level == 3) {
                nextAmt = 25000;
            } else if (level == 4) {
                nextAmt = 75000;
            } else if (level == 5) {
                nextAmt = 250000;
            } else if (level == 6) {
                nextAmt = 1000000;
            } else if (level == 7) {
                nextAmt = 5000000;
            } else if (level == 8) {
                nextAmt = 25000000;
            } else if (level == 9) {
                nextAmt = 75000000;
            }
        } else if (achNum == 7) {
            // Targets run from 50 to 2,500,000; the biggest single step is level 3 to 4, from 2500
            // to 7500.
            if (level == 1) {
                nextAmt = 50;
            } else if (level == 2) {
                nextAmt = 250;
            } else if (level == 3) {
                nextAmt = 2500;
            } else if (level == 4) {
                nextAmt = 7500;
            } else if (level == 5) {
                nextAmt = 40000;
            } else if (level == 6) {
                nextAmt = 100000;
            } else if (level == 7) {
                nextAmt = 250000;
            } else if (level == 8) {
                nextAmt = 750000;
            } else if (level == 9) {
                nextAmt = 2500000;
            }
        } else if (achNum == 8) {
            // Small counts with steps of 2 to 5, from 5 up to 35.
            if (level == 1) {
                nextAmt = 5;
            } else if (level == 2) {
                nextAmt = 8;
            } else if (level == 3) {
                nextAmt = 12;
            } else if (level == 4) {
                nextAmt = 16;
            } else if (level == 5) {
                nextAmt = 20;
            } else if (level == 6) {
                nextAmt = 25;
            } else if (level == 7) {
                nextAmt = 30;
            } else if (level == 8) {
                nextAmt = 32;
            } else if (level == 9) {
                nextAmt = 35;
            }
        } else if (achNum == 9) {
            // Steps of 25 from level 3 to level 7, then steps of 50, ending at 250.
            if (level == 1) {
                nextAmt = 10;
            } else if (level == 2) {
                nextAmt = 25;
            } else if (level == 3) {
                nextAmt = 50;
            } else if (level == 4) {
                nextAmt = 75;
            } else if (level == 5) {
                nextAmt = 100;
            } else if (level == 6) {
                nextAmt = 125;
            } else if (level == 7) {
                nextAmt = 150;
            } else if (level == 8) {
                nextAmt = 200;
            } else if (level == 9) {
                nextAmt = 250;
            }
        } else if (achNum == 10) {
            // Targets run from 1000 to 7,500,000; levels 1 to 4 match achNum 4 and 6 except for
            // the first value.
            if (level == 1) {
                nextAmt = 1000;
            } else if (level == 2) {
                nextAmt = 5000;
            } else if (level == 3) {
                nextAmt = 25000;
            } else if (level == 4) {
                nextAmt = 75000;
            } else if (level == 5) {
                nextAmt = 150000;
            } else if (level == 6) {
                nextAmt = 400000;
            } else if (level == 7) {
                nextAmt = 1000000;
            } else if (level == 8) {
                nextAmt = 2500000;
            } else if (level == 9) {
                nextAmt = 7500000;
            }
        } else if (achNum == 11) {
            // Targets run from 25 to 50,000; the biggest relative jump is level 8 to 9, from
            // 15,000 to 50,000.
            if (level == 1) {
                nextAmt = 25;
            } else if (level == 2) {
                nextAmt = 75;
            } else if (level == 3) {
                nextAmt = 250;
            } else if (level == 4) {
                nextAmt = 500;
            } else if (level == 5) {
                nextAmt = 1000;
            } else if (level == 6) {
                nextAmt = 3500;
            } else if (level == 7) {
                nextAmt = 7500;
            } else if (level == 8) {
                nextAmt = 15000;
            } else if (level == 9) {
                nextAmt = 50000;
            }
        } else if (achNum == 12) {
            // Targets run from 100 to 750,000, each step growing by two to five times.
            if (level == 1) {
                nextAmt = 100;
            } else if (level == 2) {
                nextAmt = 500;
            } else if (level == 3) {
                nextAmt = 1250;
            } else if (level == 4) {
                nextAmt = 5000;
            } else if (level == 5) {
                nextAmt = 12500;
            } else if (level == 6) {
                nextAmt = 40000;
            } else if (level == 7) {
                nextAmt = 125000;
            } else if (level == 8) {
                nextAmt = 250000;
            } else if (level == 9) {
                nextAmt = 750000;
            }
        } else if (achNum == 13) {
            // Same first five values as achNum 11 (25 through 1000), then a gentler rise to
            // 10,000.
            if (level == 1) {
                nextAmt = 25;
            } else if (level == 2) {
                nextAmt = 75;
            } else if (level == 3) {
                nextAmt = 250;
            } else if (level == 4) {
                nextAmt = 500;
            } else if (level == 5) {
                nextAmt = 1000;
            } else if (level == 6) {
                nextAmt = 1500;
            } else if (level == 7) {
                nextAmt = 2500;
            } else if (level == 8) {
                nextAmt = 5000;
            } else if (level == 9) {
                nextAmt = 10000;
            }
        } else if (achNum == 14) {
            // Targets run from 25 to 75,000, with a sixfold jump from level 1 to level 2.
            if (level == 1) {
                nextAmt = 25;
            } else if (level == 2) {
                nextAmt = 150;
            } else if (level == 3) {
                nextAmt = 400;
            } else if (level == 4) {
                nextAmt = 1000;
            } else if (level == 5) {
                nextAmt = 1500;
            } else if (level == 6) {
                nextAmt = 3000;
            } else if (level == 7) {
                nextAmt = 10000;
            } else if (level == 8) {
                nextAmt = 25000;
            } else if (level == 9) {
                nextAmt = 75000;
            }
        } else if (achNum == 15) {
            // Small counts rising by 3 or 4 per level, from 4 to 30.
            if (level == 1) {
                nextAmt = 4;
            } else if (level == 2) {
                nextAmt = 7;
            } else if (level == 3) {
                nextAmt = 10;
            } else if (level == 4) {
                nextAmt = 13;
            } else if (level == 5) {
                nextAmt = 16;
            } else if (level == 6) {
                nextAmt = 20;
            } else if (level == 7) {
                nextAmt = 24;
            } else if (level == 8) {
                nextAmt = 27;
            } else if (level == 9) {
                nextAmt = 30;
            }
        } else if (achNum == 16) {
            // From level 4 on, these values are far above long.MaxValue, so they cannot be written
            // as integer literals and are read from decimal digit strings instead. Each string is
            // a 1 followed only by zeros, so every target is a power of ten and needs the double's
            // exponent range rather than its precision.
            if (level == 1) {
                nextAmt = double.Parse("1000000000");
            } else if (level == 2) {
                nextAmt = double.Parse("1000000000000");
            } else if (level == 3) {
                nextAmt = double.Parse("10000000000000000");
            } else if (level == 4) {
                nextAmt = double.Parse("100000000000000000000000");
            } else if (level == 5) {
                nextAmt = double.Parse("1000000000000000000000000000000000000");
            } else if (level == 6) {
                nextAmt = double.Parse("100000000000000000000000000000000000000000000000000000000000000000"); ;
            } else if (level == 7) {
                nextAmt = double.Parse("1000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000"); ;
            } else if (level == 8) {
                nextAmt = double.Parse("100000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000");
            } else if (level == 9) {
                nextAmt = double.Parse("10000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000");
            }
        } else if (achNum == 17) {
            // Tenfold steps from 2500 up to 250,000,000 at level 6, then a 200x jump to
            // 50,000,000,000. Literals above int.MaxValue are typed long and widen to double; the
            // level-9 value 5,000,000,000,000,000 is below 2^53, so it is stored exactly.
            if (level == 1) {
                nextAmt = 2500;
            } else if (level == 2) {
                nextAmt = 25000;
            } else if (level == 3) {
                nextAmt = 250000;
            } else if (level == 4) {
                nextAmt = 2500000;
            } else if (level == 5) {
                nextAmt = 25000000;
            } else if (level == 6) {
                nextAmt = 250000000;
            } else if (level == 7) {
                nextAmt = 50000000000;
            } else if (level == 8) {
                nextAmt = 5000000000000;
            } else if (level == 9) {
                nextAmt = 5000000000000000;
            }
        } else if (achNum == 18) {
            // Targets run from 25 to 1,000,000.
            if (level == 1) {
                nextAmt = 25;
            } else if (level == 2) {
                nextAmt = 100;
            } else if (level == 3) {
                nextAmt = 350;
            } else if (level == 4) {
                nextAmt = 1000;
            } else if (level == 5) {
                nextAmt = 5000;
            } else if (level == 6) {
                nextAmt = 25000;
            } else if (level == 7) {
                nextAmt = 150000;
            } else if (level == 8) {
                nextAmt = 500000;
            } else if (level == 9) {
                nextAmt = 1000000;
            }
        } else if (achNum == 19) {
            // Targets run from 15 to 250,000; from level 3 on, the steps are three- to fivefold.
            if (level == 1) {
                nextAmt = 15;
            } else if (level == 2) {
                nextAmt = 50;
            } else if (level == 3) {
                nextAmt = 150;
            } else if (level == 4) {
                nextAmt = 500;
            } else if (level == 5) {
                nextAmt = 1000;
            } else if (level == 6) {
                nextAmt = 5000;
            } else if (level == 7) {
                nextAmt = 25000;
            } else if (level == 8) {
                nextAmt = 100000;
            } else if (level == 9) {
                nextAmt = 250000;
            }
        } else if (achNum == 20) {
            // Targets run from 25 to 50,000, roughly doubling or tripling per level.
            if (level == 1) {
                nextAmt = 25;
            } else if (level == 2) {
                nextAmt = 100;
            } else if (level == 3) {
                nextAmt = 250;
            } else if (level == 4) {
                nextAmt = 750;
            } else if (level == 5) {
                nextAmt = 2500;
            } else if (level == 6) {
                nextAmt = 5000;
            } else if (level == 7) {
                nextAmt = 10000;
            } else if (level == 8) {
                nextAmt = 25000;
            } else if (level == 9) {
                nextAmt = 50000;
            }
        } else if (achNum == 21) {
            // Targets run from 50 to 250,000; the last two levels match achNum 19.
            if (level == 1) {
                nextAmt = 50;
            } else if (level == 2) {
                nextAmt = 250;
            } else if (level == 3) {
                nextAmt = 750;
            } else if (level == 4) {
                nextAmt = 2500;
            } else if (level == 5) {
                nextAmt = 5000;
            } else if (level == 6) {
                nextAmt = 10000;
            } else if (level == 7) {
                nextAmt = 25000;
            } else if (level == 8) {
                nextAmt = 100000;
            } else if (level == 9) {
                nextAmt = 250000;
            }
        } else if (achNum == 22) {
            // Targets run from 5 to 1500; after level 5 the increments are 250 and then 500.
            if (level == 1) {
                nextAmt = 5;
            } else if (level == 2) {
                nextAmt = 25;
            } else if (level == 3) {
                nextAmt = 75;
            } else if (level == 4) {
                nextAmt = 150;
            } else if (level == 5) {
                nextAmt = 250;
            } else if (level == 6) {
                nextAmt = 500;
            } else if (level == 7) {
                nextAmt = 750;
            } else if (level == 8) {
                nextAmt = 1000;
            } else if (level == 9) {
                nextAmt = 1500;
            }
        } else if (achNum == 23) {
            // Steps of 2 from 4 to 16, then steps of 3 up to 22.
            if (level == 1) {
                nextAmt = 4;
            } else if (level == 2) {
                nextAmt = 6;
            } else if (level == 3) {
                nextAmt = 8;
            } else if (level == 4) {
                nextAmt = 10;
            } else if (level == 5) {
                nextAmt = 12;
            } else if (level == 6) {
                nextAmt = 14;
            } else if (level == 7) {
                nextAmt = 16;
            } else if (level == 8) {
                nextAmt = 19;
            } else if (level == 9) {
                nextAmt = 22;
            }
        } else if (achNum == 24) {
            // Targets run from 250 to 25,000, with most later steps adding 2500 to 10,000.
            if (level == 1) {
                nextAmt = 250;
            } else if (level == 2) {
                nextAmt = 750;
            } else if (level == 3) {
                nextAmt = 1500;
            } else if (level == 4) {
                nextAmt = 2500;
            } else if (level == 5) {
                nextAmt = 5000;
            } else if (level == 6) {
                nextAmt = 7500;
            } else if (level == 7) {
                nextAmt = 10000;
            } else if (level == 8) {
                nextAmt = 15000;
            } else if (level == 9) {
                nextAmt = 25000;
            }
        } else if (achNum == 25) {
            // Smallest table: from 3 at level 1 to 25 at level 9, in steps of 2 to 5.
            if (level == 1) {
                nextAmt = 3;
            } else if (level == 2) {
                nextAmt = 5;
            } else if (level == 3) {
                nextAmt = 7;
            } else if (level == 4) {
                nextAmt = 10;
            } else if (level == 5) {
                nextAmt = 12;
            } else if (level == 6) {
                nextAmt = 15;
            } else if (level == 7) {
                nextAmt = 17;
            } else if (level == 8) {
                nextAmt = 20;
            } else if (level == 9) {
                nextAmt = 25;
            }
        }
    }

    void Update() {
        
    }
}
