/*
 * Shows a short stack of event notifications (equipment kept or sold, tome pages, completed tomes,
 * evolutions). createNotif picks a prefab by type, fills its text and icon from whichever
 * arguments that type uses, and parents it under notifPanel. Only the three newest stay: a fourth
 * destroys the oldest, and each older entry is moved up 20 units every time a new one arrives.
 */
using System.Collections.Generic;
using UnityEngine;

public class NotificationsMenu : MonoBehaviour {
    /// <summary>
    /// Singleton set in Awake; callers reach createNotif through it.
    /// </summary>
    public static NotificationsMenu Instance;

    public GameObject notifPanel;
    /// <summary>
    /// Live notifications, oldest first; createNotif keeps the count at three or fewer.
    /// </summary>
    public List<GameObject> notifList;
    public GameObject equipPrefab;
    public GameObject pagePrefab;
    public GameObject tomePrefab;
    public GameObject evolvePrefab;
    public Sprite dpsIcon;
    public Sprite hpIcon;
    public Sprite critIcon;
    public Sprite goldIcon;
    public Sprite chestIcon;
    public Sprite bpIcon;

    void Awake() {
        Instance = this;
    }

    void Start() {
        
    }

    //type: #1 = find, #2 = sell, #3 = incLatest, #4 = incEnd, #5 = incTomesLatest, #6 = incTomesEnd, #7 = complete tome, #8 = evolve
    public void createNotif(int type, string heroName, string equipName, string equipRarity, int equipPower, string tomeName, int bonusAmt) {
        GameObject newNotif = null;
        if (type == 1) {
            newNotif = Instantiate(equipPrefab);
            // Passing false keeps the prefab's local position, scale and rotation instead of
            // preserving its world position; the stacking below relies on new entries starting at
            // the prefab's local position.
            newNotif.transform.SetParent(notifPanel.transform, false);

            newNotif.GetComponent<Notification>().descText.text = "<color=cyan>" + heroName + "</color>" +
                                                                        "发 现 并 <color=yellow>留 下 了 </color>" +
                                                                  "<color=cyan>" + equipRarity + "</color>" +
                                                                        "<color=yellow> " + equipName + " (pwr " + equipPower +").</color>";
            newNotif.GetComponent<Notification>().amtText.text = "+" + bonusAmt.ToString("0");
        } else if (type == 2) {
            newNotif = Instantiate(equipPrefab);
            newNotif.transform.SetParent(notifPanel.transform, false);

            newNotif.GetComponent<Notification>().descText.text = "<color=cyan>" + heroName + "</color>" +
                                                                        "发 现 并 <color=yellow>卖 出 了 </color>" +
                                                                  "<color=cyan>" + equipRarity + "</color>" +
                                                                        "<color=yellow> " + equipName + " (pwr " + equipPower +").</color>";
            newNotif.GetComponent<Notification>().amtText.text = "+" + bonusAmt.ToString("0");
        } else if (type == 3) {
            newNotif = Instantiate(pagePrefab);
            newNotif.transform.SetParent(notifPanel.transform, false);

            newNotif.GetComponent<Notification>().descText.text = "<color=yellow>恢 复 </color>" +
                                                                        "<color=yellow>新 的 一 页 </color>" +
                                                                    "— — <color=cyan>" + tomeName + ".</color>";
            newNotif.GetComponent<Notification>().amtText.text = "+" + bonusAmt.ToString("0") + "%";
        } else if (type == 4) {
            newNotif = Instantiate(pagePrefab);
            newNotif.transform.SetParent(notifPanel.transform, false);

            newNotif.GetComponent<Notification>().descText.text = "<color=yellow>恢 复 </color>" +
                                                                      "<color=yellow>旧 的 一 页 </color>" +
                                                                      "— — <color=cyan>" + tomeName + ".</color>";
            newNotif.GetComponent<Notification>().amtText.text = "+" + bonusAmt.ToString("0") + "%";
        } else if (type == 5) {
            newNotif = Instantiate(pagePrefab);
            newNotif.transform.SetParent(notifPanel.transform, false);
            // For types 5 and 6, equipPower carries the number of pages found (at most 5 +
            // badge23Lvl, fewer when the tome fills up).
            int latestPageNum = equipPower;
            newNotif.GetComponent<Notification>().descText.text = "<color=yellow>恢 复 </color>" +
                                                                      "<color=yellow>几 页 " + latestPageNum + "新 内 容 </color>" +
                                                                      "— — <color=cyan>" + tomeName + ".</color>";
            newNotif.GetComponent<Notification>().amtText.text = "+" + bonusAmt.ToString("0") + "%";
        } else if (type == 6) {
            newNotif = Instantiate(pagePrefab);
            newNotif.transform.SetParent(notifPanel.transform, false);
            int oldestPageNum = equipPower;
            newNotif.GetComponent<Notification>().descText.text = "<color=yellow>恢 复 </color>" +
                                                                      "<color=yellow>几 页 " + oldestPageNum + "旧 内 容 </color>" +
                                                                      "— — <color=cyan>" + tomeName + ".</color>";
            newNotif.GetComponent<Notification>().amtText.text = "+" + bonusAmt.ToString("0") + "%";
        } else if (type == 7) {
            newNotif = Instantiate(tomePrefab);
            newNotif.transform.SetParent(notifPanel.transform, false);

            newNotif.GetComponent<Notification>().descText.text = "<color=yellow>完 成 </color>" +
                                                                      "<color=cyan>" + tomeName + ".</color>";
            // Only the completed-tome bonus goes through UIManager's number formatting, since it
            // can be much larger than the per-page bonuses.
            newNotif.GetComponent<Notification>().amtText.text = "+" + UIManager.Instance.convertNumberFormat(bonusAmt.ToString("0")) + "%";
        } else if (type == 8) {
            newNotif = Instantiate(evolvePrefab);
            newNotif.transform.SetParent(notifPanel.transform, false);

            newNotif.GetComponent<Notification>().descText.text = "<color=cyan>" + heroName + "</color>" +
                                                                        "达 到 " +
                                                                        "<color=yellow>进 化 等 级 " + equipPower +"!</color>";
            newNotif.GetComponent<Notification>().amtText.text = "+" + bonusAmt.ToString("0") + "%";
        }

        //for tomes icons
        if (type >= 3 && type != 8) {
            if (tomeName == "毁 灭 之 书 ") {//Tome of Destruction
                newNotif.GetComponent<Notification>().bonusIcon.sprite = dpsIcon;
            } else if (tomeName == "抵 抗 之 书 ") {//Tome of the Tanks
                newNotif.GetComponent<Notification>().bonusIcon.sprite = hpIcon;
            } else if (tomeName == "支 配 之 书 ") {//Tome of Domination
                newNotif.GetComponent<Notification>().bonusIcon.sprite = critIcon;
            } else if (tomeName == "繁 荣 之 书 ") {//Tome of Prosperity
                newNotif.GetComponent<Notification>().bonusIcon.sprite = goldIcon;
            } else if (tomeName == "命 运 之 书 ") {//Tome of Fate
                newNotif.GetComponent<Notification>().bonusIcon.sprite = chestIcon;
            } else if (tomeName == "智 慧 之 书 ") {//Tome of Wisdom
                newNotif.GetComponent<Notification>().bonusIcon.sprite = bpIcon;
            }
        }

        // Adds the new entry, then trims from the front: with three already shown, the fourth
        // destroys the oldest.
        notifList.Add(newNotif);
        if (notifList.Count > 3) {
            GameObject firstNotif = notifList[0];
            notifList.Remove(firstNotif);
            Destroy(firstNotif);
        }

        // Every entry except the newest moves up 20 local units. After three calls the first sits
        // at +40, the second at +20, and the third at its starting spot; a fourth call destroys
        // the first, moves the second to +40 and the third to +20.
        for (int i = 0; i < notifList.Count; i++) {
            if (notifList[i] != newNotif) {
                notifList[i].transform.localPosition = new Vector3(notifList[i].transform.localPosition.x, notifList[i].transform.localPosition.y + 20, notifList[i].transform.localPosition.z);
            }
        }
    }

    void Update() {
        
    }
}
