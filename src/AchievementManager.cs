/*
 * Keeps a scene-wide singleton that shows or hides UIManager's achievements notification icon,
 * depending on whether any listed achievement can be claimed.
 */
using System.Collections.Generic;
using UnityEngine;

public class AchievementManager : MonoBehaviour {
    public static AchievementManager Instance;

    public List<Achievement> listAch;

    void Awake() {
        // Set in Awake so that other components can reach it from their own Start or later.
        Instance = this;
    }

    void Start() {
        
    }

    /// <summary>
    /// Scans the whole list: the icon turns on if any achievement below level 10 has currAmt &gt;=
    /// nextAmt, and turns off otherwise, including when the list is empty.
    /// </summary>
    public void checkIfAchComplete(int achNum) {
        bool hasAchComplete = false;

        for (int i = 0; i < listAch.Count; i++) {
            Achievement ac = listAch[i];
            if (ac.level < 10) {
                if (ac.currAmt >= ac.nextAmt) {//complete
                    hasAchComplete = true;
                }
            }
        }

        if (hasAchComplete == true) {
            UIManager.Instance.notifIconAchievements.SetActive(true);
        } else {
            UIManager.Instance.notifIconAchievements.SetActive(false);
        }
    }

    void Update() {
        
    }
}
