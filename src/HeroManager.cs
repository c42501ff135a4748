using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Hero references in release order, three per episode and two in episode 12; heroList is set
/// separately and is not built from these fields.
/// </summary>
public class HeroManager : MonoBehaviour
{
    public static HeroManager Instance;
    public List<Hero> heroList;
    //---------from oldest to latest
    //episode 1
    public Hero hero1;
    public Hero hero2;
    public Hero hero3;
    //episode 2
    public Hero hero4;
    public Hero hero5;
    public Hero hero6;
    //episode 3
    public Hero hero7;
    public Hero hero8;
    public Hero hero9;
    //episode 4
    public Hero hero10;
    public Hero hero11;
    public Hero hero12;
    //episode 5
    public Hero hero13;
    public Hero hero14;
    public Hero hero15;
    //episode 6
    public Hero hero16;
    public Hero hero17;
    public Hero hero18;
    //episode 7
    public Hero hero19;
    public Hero hero20;
    public Hero hero21;
    //episode 8
    public Hero hero22;
    public Hero hero23;
    public Hero hero24;
    //episode 9
    public Hero hero25;
    public Hero hero26;
    public Hero hero27;
    //episode 10
    public Hero hero28;
    public Hero hero29;
    public Hero hero30;
    //episode 11
    public Hero hero31;
    public Hero hero32;
    public Hero hero33;



    //episode 12
    public Hero hero34;
    public Hero hero35;

    // Use this for initialization
    void Awake() {
        // The last instance to wake becomes Instance, with no duplicate check.
        Instance = this;
    }

    // Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
