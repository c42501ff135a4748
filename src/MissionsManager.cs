/*
 * Drives a panel of five fixed mission rows, each backed by a kind number, a current value, a
 * target value and a claimed flag kept on GameManager.Instance. updateTable redraws all five rows
 * from that state: it picks each title by kind, fills a 0 to 1 bar and a counter, and makes the
 * claim button green and enabled only when the target is reached and the reward is unclaimed. The
 * claim handlers write the claimed flag and the gem reward back to GameManager, count toward
 * achievement 9, ask GameManager to re-check mission status, then redraw. Update also redraws once
 * per second, so progress and the refresh countdown stay current while the panel is open.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MissionsManager : MonoBehaviour
{
    /// <summary>
    /// Shown instead of the table while LoginManager reports no PlayFab connection.
    /// </summary>
    public GameObject notConnectedObj;

    public GameObject activeBg1;
    public Text m1Title;
    public Slider m1Slider;
    public Text m1Prog;
    public GameObject m1ClaimButton;
    public Text m1ClaimTitle;
    public Text m1ClaimAmt;

    public GameObject activeBg2;
    public Text m2Title;
    public Slider m2Slider;
    public Text m2Prog;
    public GameObject m2ClaimButton;
    public Text m2ClaimTitle;
    public Text m2ClaimAmt;

    public GameObject activeBg3;
    public Text m3Title;
    public Slider m3Slider;
    public Text m3Prog;
    public GameObject m3ClaimButton;
    public Text m3ClaimTitle;
    public Text m3ClaimAmt;

    public GameObject activeBg4;
    public Text m4Title;
    public Slider m4Slider;
    public Text m4Prog;
    public GameObject m4ClaimButton;
    public Text m4ClaimTitle;
    public Text m4ClaimAmt;

    public GameObject activeBg5;
    public Text m5Title;
    public Slider m5Slider;
    public Text m5Prog;
    public GameObject m5ClaimButton;
    public Text m5ClaimTitle;
    public Text m5ClaimAmt;

    public Text refreshText;
    /// <summary>
    /// Seconds accumulated since the last timed redraw; Update sets it back to zero after each
    /// redraw.
    /// </summary>
    private float refreshTimer;

    // Start is called before the first frame update
    void Start()
    {
        // Bars use a fixed 0 to 1 range because updateTable assigns ratios of current to target
        // value, not raw counts.
        m1Slider.minValue = 0;
        m1Slider.maxValue = 1;
        m2Slider.minValue = 0;
        m2Slider.maxValue = 1;
        m3Slider.minValue = 0;
        m3Slider.maxValue = 1;
        m4Slider.minValue = 0;
        m4Slider.maxValue = 1;
        m5Slider.minValue = 0;
        m5Slider.maxValue = 1;

        // Unity calls OnEnable before Start, so on the first activation with a connection the
        // table is drawn twice in a row. Start draws whatever the connection state.
        updateTable();
    }

    private void OnEnable()
    {
        // When not connected, only the overlay is toggled here. Update still redraws the rows
        // underneath every second.
        if (LoginManager.Instance.isConnectedPlayfab)
        {
            notConnectedObj.SetActive(false);
            updateTable();
        }
        else
        {
            notConnectedObj.SetActive(true);
        }
    }

    /// <summary>
    /// Every claim handler follows the same order. It marks the row claimed first so the redraw
    /// greys the button, adds the gem reward, counts the claim toward achievement 9 and checks it,
    /// lets GameManager re-evaluate missions, then redraws.
    /// </summary>
    public void claim1Clicked()
    {
        GameManager.Instance.m1Claimed = true;
        // The reward is 20 plus badge18Lvl, so badge level 3 gives 23 gems, the same amount
        // updateTable previews. The handler does not check the target itself; it relies on
        // updateTable having disabled the Button component until the target is met.
        GameManager.Instance.gemsAmt += 20 + GameManager.Instance.badge18Lvl;

        AchievementManager.Instance.listAch[9].currAmt++;
        AchievementManager.Instance.checkIfAchComplete(9);

        GameManager.Instance.checkMissionStatus();
        updateTable();
    }

    public void claim2Clicked()
    {
        GameManager.Instance.m2Claimed = true;
        GameManager.Instance.gemsAmt += 20 + GameManager.Instance.badge18Lvl;

        AchievementManager.Instance.listAch[9].currAmt++;
        AchievementManager.Instance.checkIfAchComplete(9);

        GameManager.Instance.checkMissionStatus();
        updateTable();
    }

    public void claim3Clicked()
    {
        GameManager.Instance.m3Claimed = true;
        GameManager.Instance.gemsAmt += 20 + GameManager.Instance.badge18Lvl;

        AchievementManager.Instance.listAch[9].currAmt++;
        AchievementManager.Instance.checkIfAchComplete(9);

        GameManager.Instance.checkMissionStatus();
        updateTable();
    }

    public void claim4Clicked()
    {
        GameManager.Instance.m4Claimed = true;
        GameManager.Instance.gemsAmt += 20 + GameManager.Instance.badge18Lvl;

        AchievementManager.Instance.listAch[9].currAmt++;
        AchievementManager.Instance.checkIfAchComplete(9);

        GameManager.Instance.checkMissionStatus();
        updateTable();
    }

    public void claim5Clicked()
    {
        GameManager.Instance.m5Claimed = true;
        GameManager.Instance.gemsAmt += 20 + GameManager.Instance.badge18Lvl;

        AchievementManager.Instance.listAch[9].currAmt++;
        AchievementManager.Instance.checkIfAchComplete(9);

        GameManager.Instance.checkMissionStatus();
        updateTable();
    }

    /// <summary>
    /// The five blocks repeat one pattern on their own fields, so a rule change for one row usually
    /// has to be copied to all five. Rows 4 and 5 differ in how kinds are numbered and how progress
    /// is shown.
    /// </summary>
    private void updateTable()
    {
        //1
        if (GameManager.Instance.m1Num == 0)
        {
            // The title is chosen by m1Num from 0 to 4; any other value leaves the previous title
            // text in place.
            m1Title.text = "击 杀 敌 人 ";
        }
        else if (GameManager.Instance.m1Num == 1)
        {
            m1Title.text = "击 杀 BOSS";
        }
        else if (GameManager.Instance.m1Num == 2)
        {
            m1Title.text = "技 能 使 用 ";
        }
        else if (GameManager.Instance.m1Num == 3)
        {
            m1Title.text = "无 近 战 英 雄 通 过 波 数 ";
        }
        else if (GameManager.Instance.m1Num == 4)
        {
            m1Title.text = "远 程 英 雄 击 杀 量 ";
        }

        float m1Progress = 0;
        
        // The float cast makes this a true ratio, so 37 of 50 gives 0.74 rather than the 0 that
        // integer division would give.
        m1Progress = GameManager.Instance.m1CurrVal / (float)GameManager.Instance.m1NeedVal;
        // Overshoot such as 60 of 50 is clamped to 1, and a claimed mission always shows a full
        // bar, even if its counter reads below the target.
        if (m1Progress >= 1 || GameManager.Instance.m1Claimed)
        {
            m1Progress = 1;
        }
        m1Slider.value = m1Progress;

        // The counter text is not clamped, so 60 / 50 can appear beside a full bar.
        m1Prog.text = GameManager.Instance.m1CurrVal + " / " + GameManager.Instance.m1NeedVal;

       

        // A row is in one of three states. Claimed rows are grey and disabled with N/A. Reached
        // but unclaimed rows are green and enabled with the highlight shown. Rows still in
        // progress are grey and disabled with the reward preview. Disabling the Button component,
        // not the object, keeps the button visible while blocking clicks.
        if (!GameManager.Instance.m1Claimed)
        {
            if (GameManager.Instance.m1CurrVal >= GameManager.Instance.m1NeedVal)
            {
                UIManager.Instance.changeButtonColorV2(m1ClaimButton, "green", false);
                m1ClaimButton.GetComponent<Button>().enabled = true;
                activeBg1.SetActive(true);
            }
            else
            {
                UIManager.Instance.changeButtonColorV2(m1ClaimButton, "grey", false);
                m1ClaimButton.GetComponent<Button>().enabled = false;
                activeBg1.SetActive(false);
            }

            m1ClaimTitle.text = "获 得 ";

            // The preview uses the same formula as the claim handlers, so the amount shown matches
            // what is granted.
            int rewardGems = 20 + GameManager.Instance.badge18Lvl;
            m1ClaimAmt.text = "+" + rewardGems.ToString();
        }
        else
        {
            UIManager.Instance.changeButtonColorV2(m1ClaimButton, "grey", false);
            m1ClaimButton.GetComponent<Button>().enabled = false;
            activeBg1.SetActive(false);
            m1ClaimTitle.text = "认 领 ";
            m1ClaimAmt.text = "N/A";
        }


        //2
        if (GameManager.Instance.m2Num == 0)
        {
            m2Title.text = "获 得 宝 箱 掉 落 ";
        }
        else if (GameManager.Instance.m2Num == 1)
        {
            m2Title.text = "完 成 暴 击 ";
        }
        else if (GameManager.Instance.m2Num == 2)
        {
            m2Title.text = "躲 避 敌 人 攻 击 ";
        }
        else if (GameManager.Instance.m2Num == 3)
        {
            m2Title.text = "摧 毁 攻 击 ";
        }
        else if (GameManager.Instance.m2Num == 4)
        {
            m2Title.text = "近 战 英 雄 技 能 ";
        }

        float m2Progress = 0;
        
        // Same ratio and clamping as row 1, using the row 2 fields.
        m2Progress = GameManager.Instance.m2CurrVal / (float)GameManager.Instance.m2NeedVal;
        if (m2Progress >= 1 || GameManager.Instance.m2Claimed)
        {
            m2Progress = 1;
        }
        m2Slider.value = m2Progress;

        m2Prog.text = GameManager.Instance.m2CurrVal + " / " + GameManager.Instance.m2NeedVal;

        


        if (!GameManager.Instance.m2Claimed)
        {
            if (GameManager.Instance.m2CurrVal >= GameManager.Instance.m2NeedVal)
            {
                UIManager.Instance.changeButtonColorV2(m2ClaimButton, "green", false);
                m2ClaimButton.GetComponent<Button>().enabled = true;
                activeBg2.SetActive(true);
            }
            else
            {
                UIManager.Instance.changeButtonColorV2(m2ClaimButton, "grey", false);
                m2ClaimButton.GetComponent<Button>().enabled = false;
                activeBg2.SetActive(false);
            }

            m2ClaimTitle.text = "获 得 ";

            int rewardGems = 20 + GameManager.Instance.badge18Lvl;
            m2ClaimAmt.text = "+" + rewardGems.ToString();
        }
        else
        {
            UIManager.Instance.changeButtonColorV2(m2ClaimButton, "grey", false);
            m2ClaimButton.GetComponent<Button>().enabled = false;
            activeBg2.SetActive(false);
            m2ClaimTitle.text = "认 领 ";
            m2ClaimAmt.text = "N/A";
        }


        //3
        if (GameManager.Instance.m3Num == 0)
        {
            m3Title.text = "达 到 新 记 录 ";
        }
        else if (GameManager.Instance.m3Num == 1)
        {
            m3Title.text = "获 得 只 会 经 验 ";
        }
        else if (GameManager.Instance.m3Num == 2)
        {
            m3Title.text = "产 生 威 望 ";
        }
        else if (GameManager.Instance.m3Num == 3)
        {
            m3Title.text = "不 失 败 连 续 击 退 ";
        }
        else if (GameManager.Instance.m3Num == 4)
        {
            m3Title.text = "法 师 英 雄 技 能 ";
        }

        float m3Progress = 0;
        
        m3Progress = GameManager.Instance.m3CurrVal / (float)GameManager.Instance.m3NeedVal;
        if (m3Progress >= 1 || GameManager.Instance.m3Claimed)
        {
            m3Progress = 1;
        }
        m3Slider.value = m3Progress;

        m3Prog.text = GameManager.Instance.m3CurrVal + " / " + GameManager.Instance.m3NeedVal;

        


        if (!GameManager.Instance.m3Claimed)
        {
            if (GameManager.Instance.m3CurrVal >= GameManager.Instance.m3NeedVal)
            {
                UIManager.Instance.changeButtonColorV2(m3ClaimButton, "green", false);
                m3ClaimButton.GetComponent<Button>().enabled = true;
                activeBg3.SetActive(true);
            }
            else
            {
                UIManager.Instance.changeButtonColorV2(m3ClaimButton, "grey", false);
                m3ClaimButton.GetComponent<Button>().enabled = false;
                activeBg3.SetActive(false);
            }

            m3ClaimTitle.text = "获 得 ";

            int rewardGems = 20 + GameManager.Instance.badge18Lvl;
            m3ClaimAmt.text = "+" + rewardGems.ToString();
        }
        else
        {
            UIManager.Instance.changeButtonColorV2(m3ClaimButton, "grey", false);
            m3ClaimButton.GetComponent<Button>().enabled = false;
            activeBg3.SetActive(false);
            m3ClaimTitle.text = "认 领 ";
            m3ClaimAmt.text = "N/A";
        }

        //4
        if (GameManager.Instance.m4Num == 1)
        {
            // Mission 4 kinds are numbered 1 to 4, so a value of 0 leaves the previous title. Kind
            // 1 writes m4NeedVal into the title followed by "+ power".
            m4Title.text = "找 到 一 项 装 备 " + GameManager.Instance.m4NeedVal + "+ power";
        }
        else if (GameManager.Instance.m4Num == 2)
        {
            m4Title.text = "找 到 一 项 超 罕 见 或 更 好 的 装 备 ";
        }
        else if (GameManager.Instance.m4Num == 3)
        {
            m4Title.text = "找 到 一 项 传 奇 或 更 好 的 装 备 ";
        }
        else if (GameManager.Instance.m4Num == 4)
        {
            m4Title.text = "找 到 新 装 备 ";
        }

        float m4Progress = 0;
        // Unlike rows 1 to 3, a claimed mission 4 does not force a full bar; only the ratio
        // decides.
        if(GameManager.Instance.m4Num != 1)
        {
            m4Progress = GameManager.Instance.m4CurrVal / (float)GameManager.Instance.m4NeedVal;
            if (m4Progress >= 1)
            {
                m4Progress = 1;
            }
            m4Slider.value = m4Progress;

            m4Prog.text = GameManager.Instance.m4CurrVal + " / " + GameManager.Instance.m4NeedVal;
        }
        else
        {
            // For kind 1 the bar and counter are all-or-nothing: a ratio of 1 or more shows 1 / 1
            // and a full bar, and anything less shows 0 / 1 and an empty bar.
            m4Progress = GameManager.Instance.m4CurrVal / (float)GameManager.Instance.m4NeedVal;
            if (m4Progress >= 1)
            {
                m4Slider.value = 1;
                m4Prog.text = "1 / 1";
            }
            else
            {
                m4Slider.value = 0;
                m4Prog.text = "0 / 1";
            }
        }

        if (!GameManager.Instance.m4Claimed)
        {
            if (GameManager.Instance.m4CurrVal >= GameManager.Instance.m4NeedVal)
            {
                UIManager.Instance.changeButtonColorV2(m4ClaimButton, "green", false);
                m4ClaimButton.GetComponent<Button>().enabled = true;
                activeBg4.SetActive(true);
            }
            else
            {
                UIManager.Instance.changeButtonColorV2(m4ClaimButton, "grey", false);
                m4ClaimButton.GetComponent<Button>().enabled = false;
                activeBg4.SetActive(false);
            }

            m4ClaimTitle.text = "获 得 ";

            int rewardGems = 20 + GameManager.Instance.badge18Lvl;
            m4ClaimAmt.text = "+" + rewardGems.ToString();
        }
        else
        {
            UIManager.Instance.changeButtonColorV2(m4ClaimButton, "grey", false);
            m4ClaimButton.GetComponent<Button>().enabled = false;
            activeBg4.SetActive(false);
            m4ClaimTitle.text = "认 领 ";
            m4ClaimAmt.text = "N/A";
        }

        //5
        if (GameManager.Instance.m5Num == 1)
        {
            // Mission 5 kinds are also numbered 1 to 4, so a value of 0 leaves the previous title.
            m5Title.text = "达 到 新 记 录 ";
        }
        else if (GameManager.Instance.m5Num == 2)
        {
            m5Title.text = "进 行 地 下 小 游 戏 ";
        }
        else if (GameManager.Instance.m5Num == 3)
        {
            m5Title.text = "活 跃 游 戏 时 间 ";
        }
        else if (GameManager.Instance.m5Num == 4)
        {
            m5Title.text = "Consecutive waves w/o a hero dying";
        }

        float m5Progress = 0;
     
        m5Progress = GameManager.Instance.m5CurrVal / (float)GameManager.Instance.m5NeedVal;
        if (m5Progress >= 1 || GameManager.Instance.m5Claimed)
        {
            m5Progress = 1;
        }
        m5Slider.value = m5Progress;

        // Kind 3 counts seconds, so both values are shown as hours, minutes and seconds instead of
        // raw counts.
        if (GameManager.Instance.m5Num != 3)
        {
            m5Prog.text = GameManager.Instance.m5CurrVal + " / " + GameManager.Instance.m5NeedVal;
        }
        else
        {
            // TimeSpan.Hours leaves out whole days, so only durations under 24 hours display in
            // full; 3725 seconds shows as 01, 02 and 05.
            TimeSpan tsA = TimeSpan.FromSeconds(GameManager.Instance.m5CurrVal);
            string timeStrA = string.Format("{0:D2}小 时 {1:D2}分 钟 {2:D2}秒 ", tsA.Hours, tsA.Minutes, tsA.Seconds);

            TimeSpan tsN = TimeSpan.FromSeconds(GameManager.Instance.m5NeedVal);
            string timeStrN = string.Format("{0:D2}小 时 {1:D2}分 钟 {2:D2}秒 ", tsN.Hours, tsN.Minutes, tsN.Seconds);

            m5Prog.text = timeStrA + " / " + timeStrN;
        }

        


        if (!GameManager.Instance.m5Claimed)
        {
            if (GameManager.Instance.m5CurrVal >= GameManager.Instance.m5NeedVal)
            {
                UIManager.Instance.changeButtonColorV2(m5ClaimButton, "green", false);
                m5ClaimButton.GetComponent<Button>().enabled = true;
                activeBg5.SetActive(true);
            }
            else
            {
                UIManager.Instance.changeButtonColorV2(m5ClaimButton, "grey", false);
                m5ClaimButton.GetComponent<Button>().enabled = false;
                activeBg5.SetActive(false);
            }

            m5ClaimTitle.text = "获 得 ";

            int rewardGems = 20 + GameManager.Instance.badge18Lvl;
            m5ClaimAmt.text = "+" + rewardGems.ToString();
        }
        else
        {
            UIManager.Instance.changeButtonColorV2(m5ClaimButton, "grey", false);
            m5ClaimButton.GetComponent<Button>().enabled = false;
            activeBg5.SetActive(false);
            m5ClaimTitle.text = "认 领 ";
            m5ClaimAmt.text = "N/A";
        }

        // Counts the seconds from GameManager's server time to the next midnight of that DateTime,
        // not the device clock. At 22:30:15 this gives 5385 seconds, shown as 1 hour 29 minutes
        // because seconds are left out.
        int secs = (int)(GameManager.Instance.currServerTime.AddDays(1).Date - GameManager.Instance.currServerTime).TotalSeconds;
        TimeSpan ts = TimeSpan.FromSeconds(secs);
        // D1 pads hours to at least one digit while minutes get two, so 1 hour 5 minutes reads as
        // 1 and 05.
        refreshText.text = "任 务 刷 新 时 间 ： " + string.Format("{0:D1}小 时 {1:D2}分 钟 ", ts.Hours, ts.Minutes);
    }

    // Update is called once per frame
    void Update()
    {
        // Accumulates frame time and redraws about once per second. Resetting to zero rather than
        // subtracting drops the overshoot, so redraws fall slightly later than whole seconds.
        refreshTimer += Time.deltaTime;
        if(refreshTimer >= 1)
        {
            refreshTimer = 0;
            updateTable();
        }
    }
}
