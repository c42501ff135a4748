using UnityEngine;

/// <summary>
/// One academia tome. Pages recovered every fifth wave raise totalBonus, the percentage that Hero
/// and GameManager read for this tome's stat (AcademiaManager.listAcademia index).
/// </summary>
public class Academia : MonoBehaviour {
    public int pagesFound;
    public int totalBonus;

    /// <summary>
    /// Serializes pagesFound and totalBonus as JSON, like Achievement.
    /// </summary>
    public string saveData() {
        return JsonUtility.ToJson(this);
    }

    public void loadData(string _loadData) {
        if (!string.IsNullOrEmpty(_loadData)) {//check for empty save data string
            JsonUtility.FromJsonOverwrite(_loadData, this);
        }
    }
}
