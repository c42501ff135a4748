using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hands out academia pages. Each fifth cleared wave recovers pages of one unfinished tome: new
/// pages past the highest wave that gave pages (2% each), old pages on waves replayed after a
/// prestige (1% each). Every 50th wave gives 5 + badge23Lvl pages at once. A tome holds 100 pages:
/// pages past that are not found, and a complete tome adds a further 100%.
/// </summary>
public class AcademiaManager : MonoBehaviour {
    public static AcademiaManager Instance;

    // 0 Destruction (dps), 1 Tanks (hp), 2 Domination (crit dmg), 3 Prosperity (gold),
    // 4 Fate (chest gold), 5 Wisdom (blueprints)
    public List<Academia> listAcademia;

    // As NotificationsMenu matches them to the icons, in listAcademia order.
    string[] tomeNames = { "毁 灭 之 书 ", "抵 抗 之 书 ", "支 配 之 书 ", "繁 荣 之 书 ", "命 运 之 书 ", "智 慧 之 书 " };
    int pagesPerTome = 100;
    int completeBonus = 100;

    void Awake() {
        Instance = this;
    }

    public void getNewAcademiaPages(int wave) {
        // Prestige sets the next wave that may give pages; each claim moves it 5 waves on.
        if (wave < GameManager.Instance.nextWaveClaimedAcademia) {
            return;
        }
        GameManager.Instance.nextWaveClaimedAcademia = wave + 5;

        List<int> openTomes = new List<int>();
        for (int i = 0; i < listAcademia.Count; i++) {
            if (listAcademia[i].pagesFound < pagesPerTome) {
                openTomes.Add(i);
            }
        }
        if (openTomes.Count == 0) {
            return;
        }
        int tomeNum = openTomes[Random.Range(0, openTomes.Count)];
        Academia tome = listAcademia[tomeNum];

        bool newPages = wave > GameManager.Instance.highestAcademiaWave;
        int pageBonus = 1;
        if (newPages) {
            GameManager.Instance.highestAcademiaWave = wave;
            pageBonus = 2;
        }

        // type: 3 new page, 4 old page, 5 new pages, 6 old pages (NotificationsMenu)
        int pageAmt = 1;
        int notifType = newPages ? 3 : 4;
        if (wave % 50 == 0) {
            pageAmt = 5 + GameManager.Instance.badge23Lvl;
            notifType += 2;
        }
        // Only the pages that still fit in the tome are found.
        pageAmt = Mathf.Min(pageAmt, pagesPerTome - tome.pagesFound);

        tome.pagesFound += pageAmt;
        tome.totalBonus += pageAmt * pageBonus;
        NotificationsMenu.Instance.createNotif(notifType, string.Empty, string.Empty, string.Empty, pageAmt, tomeNames[tomeNum], pageAmt * pageBonus);

        if (tome.pagesFound >= pagesPerTome) {
            tome.totalBonus += completeBonus;
            NotificationsMenu.Instance.createNotif(7, string.Empty, string.Empty, string.Empty, 0, tomeNames[tomeNum], completeBonus);
        }
    }
}
