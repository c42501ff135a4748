/*
 * Turns a click on the floor into a move order for the selected hero, ignoring clicks that land on
 * UI.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class Floor : MonoBehaviour {

    void Awake () {
    }

    // Use this for initialization
    void Start () {
	}

    /// <summary>
    /// Unity calls this when the mouse is released over the same collider it was pressed on. The
    /// ray starts at camera depth and points along +z, and the first 2D collider it meets counts as
    /// a hit. The target keeps z at 0, and a missing or dead hero is ignored.
    /// </summary>
    void OnMouseUpAsButton() {
        Vector3 origPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        Vector3 camPos = Camera.main.transform.position;
        origPos.z = camPos.z;
        Ray ray = new Ray(origPos, new Vector3(0, 0, 1));
        RaycastHit2D hit = Physics2D.GetRayIntersection(ray);
        if (hit == true && !IsPointerOverUIObject()) { 
            Debug.Log("touched floor at (" + origPos.x + ", " + origPos.y + ")");
            if (GameManager.Instance.selectedHero != null && GameManager.Instance.selectedHero.currHp > 0) {
                GameManager.Instance.selectedHero.stopHeroAttStuff();
                GameManager.Instance.selectedHero.targetPosition = new Vector3(origPos.x, origPos.y);
                GameManager.Instance.selectedHero.clickedToMove = true;
            }
        }
    }

    /// <summary>
    /// Asks every event-system raycaster what lies under the pointer; any result means UI covers
    /// the click. A current EventSystem must exist.
    /// </summary>
    private bool IsPointerOverUIObject() {
        PointerEventData eventDataCurrentPosition = new PointerEventData (EventSystem.current);
        eventDataCurrentPosition.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventDataCurrentPosition, results);
        return results.Count > 0;
    }
	
	// Update is called once per frame
	void Update () {
        
		
	}
}
