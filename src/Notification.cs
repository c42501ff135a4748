using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Notification : MonoBehaviour
{
    public Text descText;
    public Text amtText;
    public Image bonusIcon;
    private float visibleTimer;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        visibleTimer += Time.deltaTime;
        // Each notice removes itself from the menu's list before it is destroyed, 15 seconds after
        // it appears, so the list never holds a destroyed object.
        if(visibleTimer >= 15)
        {
            visibleTimer = 0;
            NotificationsMenu.Instance.notifList.Remove(gameObject);
            Destroy(gameObject);
        }
    }
}
