/*
 * On awake, gives every loaded Text component, inactive ones included, that uses a bold font named
 * Arial the assigned bold font instead.
 */
using UnityEngine;
using UnityEngine.UI;

public class FontChanger : MonoBehaviour {

    public Font fontArialBold;

    // Use this for initialization
    void Awake () {
        Text[] texts = Resources.FindObjectsOfTypeAll (typeof(Text)) as Text[] ;
        foreach (Text text in texts) {
            if (text.font != null && text.font.name == "Arial" && text.fontStyle == FontStyle.Bold) {
                text.font = fontArialBold;
            }
        }
    }
}
