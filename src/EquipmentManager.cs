/*
 * Rolls a random piece of gear for a hero, keeps whichever of the new and equipped item is
 * stronger, and turns the other into scraps. getNewEquip draws a rarity from getRanRarity, a base
 * power from the hero's equip tier and one of ten slots, then compares the result with the hero's
 * fields for that slot. It pays out scraps through getEquipSellAmt, advances mission, quest and
 * achievement counters and posts a notification. Finally it raises the hero's tier and experience
 * threshold and calls itself again while the hero's experience still meets the new threshold.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EquipmentManager : MonoBehaviour {

	public static EquipmentManager Instance;

    /// <summary>
    /// Indexed directly by the rarity number in updateNotifIcon, so each list needs an entry at
    /// every index passed as _rareNum.
    /// </summary>
    public List<Sprite> listBackgrounds = new List<Sprite>();
    public List<Sprite> listBorders = new List<Sprite>();

    /// <summary>
    /// Per-slot icon lists. getNewEquip draws ids from 1 to Count - 1, so index 0 is never picked,
    /// and the stored id is an index into these lists.
    /// </summary>
    public List<Sprite> listMeleeWeapons = new List<Sprite>();
    public List<Sprite> listRangeWeapons = new List<Sprite>();
    public List<Sprite> listMageWeapons = new List<Sprite>();
    public List<Sprite> listKnifes = new List<Sprite>();
    public List<Sprite> listBracers = new List<Sprite>();
    public List<Sprite> listGauntlets = new List<Sprite>();
    public List<Sprite> listShields = new List<Sprite>();
    public List<Sprite> listCloaks = new List<Sprite>();
    public List<Sprite> listBoots = new List<Sprite>();
    public List<Sprite> listBelts = new List<Sprite>();
    public List<Sprite> listNecklaces = new List<Sprite>();
    public List<Sprite> listRings = new List<Sprite>();

    Hero saveHero;
    int saveNewType;
    string saveNewName;
    int saveNewRarity;
    int saveNewTier;

    void Awake() {
    	Instance = this;
    }

    // Use this for initialization
    void Start () {
	}

    /// <summary>
    /// Reads equipCurrExp only at the end, to decide whether another drop is owed right away.
    /// </summary>
    public void getNewEquip(Hero _thisHero) {
        // Achievement 11 counts every drop, whatever the slot or outcome.
        AchievementManager.Instance.listAch[11].currAmt = AchievementManager.Instance.listAch[11].currAmt + 1;
        AchievementManager.Instance.checkIfAchComplete(11);
        SoundManager.Instance.playSwordDraw();
        int getRandID = 0;

        int getRandRarity = getRanRarity();
        // Base power spreads ±15% around ten per tier and is truncated to an int. For example,
        // tier 4 draws from 34 to 46, and tier 1 draws from 8.5 to 11.5, giving 8 to 11.
        int newPower = (int)Random.Range((((_thisHero.equipOnTier * 10) * .85f)), (((_thisHero.equipOnTier * 10) * 1.15f)));
        int heroPower = 0;
        int sellAmt = 0;
        string newName = string.Empty;
        Sprite newIcon = null;
        string newRarity = string.Empty;

        // Each rarity 1 to 6 adds a flat bonus of 0, 15, 35, 60, 90 or 125. getEquipSellAmt
        // subtracts the same amounts, so the two tables must change together.
        if (getRandRarity == 1) {
            newRarity = "普 通 ";
        } else if (getRandRarity == 2) {
            newPower = newPower + 15;
            newRarity = "罕 见 ";
        } else if (getRandRarity == 3) {
            newPower = newPower + 35;
            newRarity = "稀 少 ";
        } else if (getRandRarity == 4) {
            newPower = newPower + 60;
            newRarity = "极 其 稀 少 ";
        } else if (getRandRarity == 5) {
            newPower = newPower + 90;
            newRarity = "传 奇 ";
        } else if (getRandRarity == 6) {
            newPower = newPower + 125;
            newRarity = "神 话 ";
        }

        // Badge 11 adds 2 power per level, and getEquipSellAmt does not remove it, so it counts
        // toward scrap value. The slot drawn next is one of ten, 0 to 9, each equally likely
        // because the integer Random.Range excludes its upper bound.
        newPower = newPower + (GameManager.Instance.badge11Lvl * 2);

        // Decide piece of equipment
        int equipPiece = Random.Range(0, 10);

        // Main Weapon
        if (equipPiece == 0) {
            newName = "主 武 器 " ;
            // The weapon icon comes from the list for the hero's type. A type other than 1 to 3
            // leaves the icon null and the id 0, and that id is stored if the weapon wins.
            if (_thisHero.type == 1) {
                getRandID = Random.Range(1, listMeleeWeapons.Count);
                newIcon = Instance.listMeleeWeapons[getRandID];
            }
            else if (_thisHero.type == 2) {
                getRandID = Random.Range(1, listRangeWeapons.Count);
                newIcon = Instance.listRangeWeapons[getRandID];
            }
            else if (_thisHero.type == 3) {
                getRandID = Random.Range(1, listMageWeapons.Count);
                newIcon = Instance.listMageWeapons[getRandID];
            }
            
            // The slot level is added to the new item's power and removed again in
            // getEquipSellAmt. The current slot power is captured first because the fields are
            // overwritten below and the final notification compares against it.
            newPower = newPower + _thisHero.wepLevel;
            heroPower = _thisHero.wepPower;
            // A tie keeps the equipped item. On an upgrade the old item is scrapped at its own
            // power and rarity; otherwise the new one is. Either way the slot level stays on the
            // hero.
            if (newPower > _thisHero.wepPower) {
                sellAmt = getEquipSellAmt(_thisHero.wepPower, _thisHero.wepRarity, _thisHero.wepLevel);
                _thisHero.wepNum = getRandID;
                _thisHero.wepRarity = getRandRarity;
                _thisHero.wepPower = newPower;
            } else {
                sellAmt = getEquipSellAmt(newPower, getRandRarity, _thisHero.wepLevel);
            }
        }
        // Knife
        else if (equipPiece == 1) {
            // Every other slot follows the weapon pattern with its own hero fields and a single
            // icon list.
            newName = "服 务 器 ";
            getRandID = Random.Range(1, listKnifes.Count);
            newIcon = Instance.listKnifes[getRandID];
            
            newPower = newPower + _thisHero.knifeLevel;
            heroPower = _thisHero.knifePower;
            if (newPower > _thisHero.knifePower) {
                sellAmt = getEquipSellAmt(_thisHero.knifePower, _thisHero.knifeRarity, _thisHero.knifeLevel);
                _thisHero.knifeNum = getRandID;
                _thisHero.knifeRarity = getRandRarity;
                _thisHero.knifePower = newPower;
            } else {
                sellAmt = getEquipSellAmt(newPower, getRandRarity, _thisHero.knifeLevel);
            }
        }
        // Bracers
        else if (equipPiece == 2) {
            newName = "护 腕 ";
            getRandID = Random.Range(1, listBracers.Count);
            newIcon = Instance.listBracers[getRandID];
            
            newPower = newPower + _thisHero.bracersLevel;
            heroPower = _thisHero.bracersPower;
            if (newPower > _thisHero.bracersPower) {
                sellAmt = getEquipSellAmt(_thisHero.bracersPower, _thisHero.bracersRarity, _thisHero.bracersLevel);
                _thisHero.bracersNum = getRandID;
                _thisHero.bracersRarity = getRandRarity;
                _thisHero.bracersPower = newPower;
            } else {
                sellAmt = getEquipSellAmt(newPower, getRandRarity, _thisHero.bracersLevel);
            }
        }
        // Gauntlets
        else if (equipPiece == 3) {
            newName = "臂 铠 ";
            getRandID = Random.Range(1, listGauntlets.Count);
            newIcon = Instance.listGauntlets[getRandID];
            
            newPower = newPower + _thisHero.gauntletsLevel;
            heroPower = _thisHero.gauntletsPower;
            if (newPower > _thisHero.gauntletsPower) {
                sellAmt = getEquipSellAmt(_thisHero.gauntletsPower, _thisHero.gauntletsRarity, _thisHero.gauntletsLevel);
                _thisHero.gauntletsNum = getRandID;
                _thisHero.gauntletsRarity = getRandRarity;
                _thisHero.gauntletsPower = newPower;
            } else {
                sellAmt = getEquipSellAmt(newPower, getRandRarity, _thisHero.gauntletsLevel);
            }
        }
        // Shield
        else if (equipPiece == 4) {
            newName = "护 盾 ";
            getRandID = Random.Range(1, listShields.Count);
            newIcon = Instance.listShields[getRandID];
            
            newPower = newPower + _thisHero.shieldLevel;
            heroPower = _thisHero.shieldPower;
            if (newPower > _thisHero.shieldPower) {
                sellAmt = getEquipSellAmt(_thisHero.shieldPower, _thisHero.shieldRarity, _thisHero.shieldLevel);
                _thisHero.shieldNum = getRandID;
                _thisHero.shieldRarity = getRandRarity;
                _thisHero.shieldPower = newPower;
            } else {
                sellAmt = getEquipSellAmt(newPower, getRandRarity, _thisHero.shieldLevel);
            }
        }
        // Cloak
        else if (equipPiece == 5) {
            newName = "斗 篷 ";
            getRandID = Random.Range(1, listCloaks.Count);
            newIcon = Instance.listCloaks[getRandID];
            
            newPower = newPower + _thisHero.cloakLevel;
            heroPower = _thisHero.cloakPower;
            if (newPower > _thisHero.cloakPower) {
                sellAmt = getEquipSellAmt(_thisHero.cloakPower, _thisHero.cloakRarity, _thisHero.cloakLevel);
                _thisHero.cloakNum = getRandID;
                _thisHero.cloakRarity = getRandRarity;
                _thisHero.cloakPower = newPower;
            } else {
                sellAmt = getEquipSellAmt(newPower, getRandRarity, _thisHero.cloakLevel);
            }
        }
        // Boots
        else if (equipPiece == 6) {
            newName = "靴 子 ";
            getRandID = Random.Range(1, listBoots.Count);
            newIcon = Instance.listBoots[getRandID];
            
            newPower = newPower + _thisHero.bootsLevel;
            heroPower = _thisHero.bootsPower;
            if (newPower > _thisHero.bootsPower) {
                sellAmt = getEquipSellAmt(_thisHero.bootsPower, _thisHero.bootsRarity, _thisHero.bootsLevel);
                _thisHero.bootsNum = getRandID;
                _thisHero.bootsRarity = getRandRarity;
                _thisHero.bootsPower = newPower;
            } else {
                sellAmt = getEquipSellAmt(newPower, getRandRarity, _thisHero.bootsLevel);
            }
        }
        // Belts
        else if (equipPiece == 7) {
            newName = "皮 带 ";
            getRandID = Random.Range(1, listBelts.Count);
            newIcon = Instance.listBelts[getRandID];
            
            newPower = newPower + _thisHero.beltLevel;
            heroPower = _thisHero.beltPower;
            if (newPower > _thisHero.beltPower) {
                sellAmt = getEquipSellAmt(_thisHero.beltPower, _thisHero.beltRarity, _thisHero.beltLevel);
                _thisHero.beltNum = getRandID;
                _thisHero.beltRarity = getRandRarity;
                _thisHero.beltPower = newPower;
            } else {
                sellAmt = getEquipSellAmt(newPower, getRandRarity, _thisHero.beltLevel);
            }
        }
        // Necklace
        else if (equipPiece == 8) {
            newName = "项 链 ";
            getRandID = Random.Range(1, listNecklaces.Count);
            newIcon = Instance.listNecklaces[getRandID];
            
            newPower = newPower + _thisHero.necklaceLevel;
            heroPower = _thisHero.necklacePower;
            if (newPower > _thisHero.necklacePower) {
                sellAmt = getEquipSellAmt(_thisHero.necklacePower, _thisHero.necklaceRarity, _thisHero.necklaceLevel);
                _thisHero.necklaceNum = getRandID;
                _thisHero.necklaceRarity = getRandRarity;
                _thisHero.necklacePower = newPower;
            } else {
                sellAmt = getEquipSellAmt(newPower, getRandRarity, _thisHero.necklaceLevel);
            }
        }
        // Ring
        else if (equipPiece == 9) {
            // Slot 9 is the last one. Since the draw never exceeds 9, exactly one of the ten
            // branches runs on every call.
            newName = "指 环 ";
            getRandID = Random.Range(1, listRings.Count);
            newIcon = Instance.listRings[getRandID];
            
            newPower = newPower + _thisHero.ringLevel;
            heroPower = _thisHero.ringPower;
            if (newPower > _thisHero.ringPower) {
                sellAmt = getEquipSellAmt(_thisHero.ringPower, _thisHero.ringRarity, _thisHero.ringLevel);
                _thisHero.ringNum = getRandID;
                _thisHero.ringRarity = getRandRarity;
                _thisHero.ringPower = newPower;
            } else {
                sellAmt = getEquipSellAmt(newPower, getRandRarity, _thisHero.ringLevel);
            }
        }

        // Mission 4 variants: variant 1 tracks the best power seen, including scrapped drops.
        // Variants 2 and 3 count drops of rarity 4 and up and 5 and up, and variant 4 counts every
        // drop. The status check runs only when the value changes.
        if (GameManager.Instance.m4Num == 1 && newPower > GameManager.Instance.m4CurrVal) {
            GameManager.Instance.m4CurrVal = newPower;
            GameManager.Instance.checkMissionStatus();
        }
        if (GameManager.Instance.m4Num == 2 && getRandRarity >= 4) {
            GameManager.Instance.m4CurrVal = GameManager.Instance.m4CurrVal + 1;
            GameManager.Instance.checkMissionStatus();
        }
        if (GameManager.Instance.m4Num == 3 && getRandRarity >= 5) {
            GameManager.Instance.m4CurrVal = GameManager.Instance.m4CurrVal + 1;
            GameManager.Instance.checkMissionStatus();
        }
        if (GameManager.Instance.m4Num == 4) {
            GameManager.Instance.m4CurrVal = GameManager.Instance.m4CurrVal + 1;
            GameManager.Instance.checkMissionStatus();
        }

        // Quest 2 variants: variant 1 counts rarity 5 and up, variant 2 counts rarity 6 only, and
        // variant 3 records the highest power seen.
        if (GameManager.Instance.q2Num == 1 && getRandRarity >= 5) {
            GameManager.Instance.q2CurrVal = GameManager.Instance.q2CurrVal + 1;
            GameManager.Instance.checkQuestStatus();
        }
        if (GameManager.Instance.q2Num == 2 && getRandRarity == 6) {
            GameManager.Instance.q2CurrVal = GameManager.Instance.q2CurrVal + 1;
            GameManager.Instance.checkQuestStatus();
        }
        if (GameManager.Instance.q2Num == 3 && newPower > GameManager.Instance.q2CurrVal) {
            GameManager.Instance.q2CurrVal = newPower;
            GameManager.Instance.checkQuestStatus();
        }

        // Badge 2 adds 2% per level to the payout, comm icon 23 triples it, and the cast
        // truncates. For example, 8 scraps at badge level 5 gives 8.8, tripled to 26.4, credited
        // as 26.
        float gainedBonus = sellAmt * (1f + (GameManager.Instance.badge2Lvl * .02f));
        if (GameManager.Instance.commIcon == 23) {
            gainedBonus = gainedBonus * 3f;
        }
        
        sellAmt = (int)gainedBonus;
        GameManager.Instance.scrapsAmt = GameManager.Instance.scrapsAmt + sellAmt;

        // Achievement 18 accumulates total scraps after bonuses.
        AchievementManager.Instance.listAch[18].currAmt = AchievementManager.Instance.listAch[18].currAmt + sellAmt;
        AchievementManager.Instance.checkIfAchComplete(18);

        // heroPower holds the slot power from before the drop, so notification type 1 means the
        // new item was equipped and type 2 means it was scrapped.
        if (newPower > heroPower) {
            NotificationsMenu.Instance.createNotif(1, _thisHero.heroName, newName, newRarity, newPower, string.Empty, sellAmt);
        } else {
            NotificationsMenu.Instance.createNotif(2, _thisHero.heroName, newName, newRarity, newPower, string.Empty, sellAmt);
        }
        // Level Up Hero!

        _thisHero.equipOnTier = _thisHero.equipOnTier + 1;
        // The tier rises by one per drop but is capped at 20 plus the badge 19 level, which also
        // caps base power at about ten per capped tier.
        if (_thisHero.equipOnTier >= 20 + GameManager.Instance.badge19Lvl) {
            _thisHero.equipOnTier = 20 + GameManager.Instance.badge19Lvl;
        }
        // The threshold grows by 75 times the new tier. For example, moving to tier 4 with a
        // threshold of 500 sets last to 500 and next to 800. The check below uses the raised
        // threshold, so a large experience gain yields one drop per threshold crossed, through
        // recursion.
        _thisHero.equipLastExp = _thisHero.equipNextExp;
        _thisHero.equipNextExp = _thisHero.equipNextExp + (75 * _thisHero.equipOnTier);
        if (_thisHero.equipCurrExp >= _thisHero.equipNextExp) {
            getNewEquip(_thisHero);
        }

        // Runs once per call, so a chain of recursive drops refreshes the aggregate stats once per
        // drop.
        UIManager.Instance.updAggStats();
    }

    /// <summary>
    /// Recovers the base power by removing the level and the rarity bonus, divides by ten and
    /// scales by rarity. For example, power 81, rarity 3, level 6: 81 - 6 = 75, minus 35 is 40,
    /// divided by 10 is 4, times 3 gives 12. Integer division truncates and anything below 1
    /// becomes 1. A rarity outside 1 to 6 removes no bonus and multiplies by that number, so rarity
    /// 0 yields 0.
    /// </summary>
    int getEquipSellAmt(int _power, int _rarity, int _level) {
        int repAmt = _power - _level;

        if (_rarity == 1) {
            repAmt = repAmt;
        } else if (_rarity == 2) {
            repAmt = repAmt - 15;
        } else if (_rarity == 3) {
            repAmt = repAmt - 35;
        } else if (_rarity == 4) {
            repAmt = repAmt - 60;
        } else if (_rarity == 5) {
            repAmt = repAmt - 90;
        } else if (_rarity == 6) {
            repAmt = repAmt - 125;
        }

        repAmt = repAmt / 10;
        if (repAmt < 1) {
            repAmt = 1;
        }
        int newRamt = repAmt * _rarity;
        return newRamt;
    }

    /// <summary>
    /// Appends the rarity label in full-width brackets and sets the outline colour for that rarity.
    /// The text object needs an Outline component. An unknown rarity leaves both the text and the
    /// colour unchanged.
    /// </summary>
    void updateNotifTitle(int _rarity, Text _text, string _title, int _rareNum) {
        if (_rarity == 1) {
            _text.text = _title + "（ 普 通 ） ";
            _text.gameObject.GetComponent<Outline>().effectColor = Color.white;
        }
        else if (_rarity == 2) {
            _text.text = _title + "（ 罕 见 ） ";
            _text.gameObject.GetComponent<Outline>().effectColor = UIManager.colorGreen;
        }
        else if (_rarity == 3) {
            _text.text = _title + "（ 稀 少 ） ";
            _text.gameObject.GetComponent<Outline>().effectColor = UIManager.colorRare;
        }
        else if (_rarity == 4) {
            _text.text = _title + "（ 极 其 稀 少 ） ";
            _text.gameObject.GetComponent<Outline>().effectColor = UIManager.colorUltra;
        }
        else if (_rarity == 5) {
            _text.text = _title + "（ 传 奇 ） ";
            _text.gameObject.GetComponent<Outline>().effectColor = UIManager.colorLegendary;
        }
        else if (_rarity == 6) {
            _text.text = _title + "（ 神 话 ） ";
            _text.gameObject.GetComponent<Outline>().effectColor = Color.yellow;
        }

    }

    /// <summary>
    /// The object's own Image takes the rarity background, child 0 takes the item icon and child 1
    /// takes the rarity border. The object therefore needs at least two children, each with an
    /// Image, in that order.
    /// </summary>
    void updateNotifIcon(GameObject _gameObject, int _rareNum, Sprite _icon) {
        _gameObject.GetComponent<Image>().sprite = listBackgrounds[_rareNum];
        _gameObject.transform.GetChild(0).gameObject.GetComponent<Image>().sprite = _icon;
        _gameObject.transform.GetChild(1).gameObject.GetComponent<Image>().sprite = listBorders[_rareNum];
    }

    /// <summary>
    /// Slot numbers follow getNewEquip's 0 to 9 order. The shown bonus is power times a per-slot
    /// factor: power 40 shows DPS +1000% in slot 0, or +2.00% in slot 2, formatted to two decimals.
    /// For slots 7 to 9, a hero type outside 1 to 3, or a slot number outside 0 to 9, leaves the
    /// text as it was.
    /// </summary>
    void updateNotifStatsText(Hero _thisHero, int _equipNum, GameObject _gameObject, int _powerLvl) {
        if (_equipNum == 0) {
            _gameObject.GetComponent<Text>().text = "力 量 ： " + _powerLvl + " / DPS: +" + (_powerLvl * 25) + "%";
        }
        else if (_equipNum == 1) {
            _gameObject.GetComponent<Text>().text = "力 量 ： " + _powerLvl + "/ 暴 击 伤 害 : +" + (_powerLvl * 10) + "%";
        }
        else if (_equipNum == 2) {
            _gameObject.GetComponent<Text>().text = "力 量 ： " + _powerLvl + "/ 暴 击 几 率 +" + ((_powerLvl * 0.05f).ToString("f2")) + "%";
        }
        else if (_equipNum == 3) {
            _gameObject.GetComponent<Text>().text = "力 量 ： " + _powerLvl + "/ 攻 击 速 度 : +" + ((_powerLvl * 0.05f).ToString("f2")) + "%";
        }
        else if (_equipNum == 4) {
            _gameObject.GetComponent<Text>().text = "力 量 ： " + _powerLvl + " / HP: +" + (_powerLvl * 25) + "%";
        }
        else if (_equipNum == 5) {
            _gameObject.GetComponent<Text>().text = "力 量 ： " + _powerLvl + "/ 法 力 ： +" + (_powerLvl) + "%";
        }
        else if (_equipNum == 6) {
            _gameObject.GetComponent<Text>().text = "力 量 ： " + _powerLvl + "/ 移 动 速 度 ： +" + ((_powerLvl * 0.1f).ToString("f2")) + "%";
        }
        else if (_equipNum == 7) {
            // The belt effect depends on hero type, as do the necklace and ring below.
            if (_thisHero.type == 1) {
                _gameObject.GetComponent<Text>().text = "力 量 ： " + _powerLvl + "/ 躲 避 几 率 ： +" + ((_powerLvl * 0.05f).ToString("f2")) + "%";
            }
            else if (_thisHero.type == 2) {
                _gameObject.GetComponent<Text>().text = "力 量 ： " + _powerLvl + "/ 范 围 ： +" + ((_powerLvl * 0.2f).ToString("f2")) + "%";
            }
            else if (_thisHero.type == 3) {
                _gameObject.GetComponent<Text>().text = "力 量 ： " + _powerLvl + "/ 技 能 冷 却 : -" + ((_powerLvl * 0.1f).ToString("f2")) + "%";
            }
        }
        else if (_equipNum == 8) {
            if (_thisHero.type == 1) {
                _gameObject.GetComponent<Text>().text = "力 量 ： " + _powerLvl + "/ 撕 裂 几 率 +" + ((_powerLvl * 0.05f).ToString("f2")) + "%";
            }
            else if (_thisHero.type == 2) {
                _gameObject.GetComponent<Text>().text = "力 量 ： " + _powerLvl + "/ 金 币 掉 落 ： +" + (_powerLvl * 20) + "%";
            }
            else if (_thisHero.type == 3) {
                _gameObject.GetComponent<Text>().text = "力 量 ： " + _powerLvl + "/ 法 力 消 耗 ： -" + ((_powerLvl * 0.1f).ToString("f2")) + "%";
            }
        }
        else if (_equipNum == 9) {
            if (_thisHero.type == 1) {
                _gameObject.GetComponent<Text>().text = "力 量 ： " + _powerLvl + "/ 治 疗 几 率 ： +" + ((_powerLvl * 0.05f).ToString("f2")) + "%";
            }
            else if (_thisHero.type == 2) {
                _gameObject.GetComponent<Text>().text = "力 量 ： " + _powerLvl + "/ 宝 箱 金 币 ： +" + (_powerLvl * 5) + "%";
            }
            else if (_thisHero.type == 3) {
                _gameObject.GetComponent<Text>().text = "力 量 ： " + _powerLvl + "/ 法 力 回 复 ： +" + ((_powerLvl * 0.1f).ToString("f2")) + "%";
            }
        }
    }

    /// <summary>
    /// Makes one roll from 1 to 1000 against nested thresholds that all grow with L, where L is the
    /// tech 24 level plus twice the badge 8 level. Checks run from the rarest band upward, so the
    /// first threshold the roll falls under decides the rarity.
    /// </summary>
    public int getRanRarity() {
        int returnNum = 0;
        int commPercent = 125 + ((GameManager.Instance.tech24Lvl + (GameManager.Instance.badge8Lvl * 2)) * 10);
        int uncommPercent = 25 + ((GameManager.Instance.tech24Lvl + (GameManager.Instance.badge8Lvl * 2)) * 8);
        int rarePercent = ((GameManager.Instance.tech24Lvl + (GameManager.Instance.badge8Lvl * 2))) * 5;
        int ultraPercent = ((GameManager.Instance.tech24Lvl + (GameManager.Instance.badge8Lvl * 2))) * 2;
        int epicPercent = (int)(((GameManager.Instance.tech24Lvl + (GameManager.Instance.badge8Lvl * 2))) * .5f);
        // With L = 0, rolls 1 to 25 give 3, rolls 26 to 125 give 2 and the rest give 1. Rarities 4
        // and 5 need L of at least 1, and rarity 6 needs at least 2. With L = 10 the thresholds
        // are 5, 20, 50, 105 and 225: rolls 1 to 5 give 6, 6 to 20 give 5, 21 to 50 give 4, 51 to
        // 105 give 3, 106 to 225 give 2, and the rest give 1.
        int randomRarity = Random.Range(1, 1001);
        if (randomRarity <= epicPercent) {
            returnNum = 6;
        } else if (randomRarity <= ultraPercent) {
            returnNum = 5;
        } else if (randomRarity <= rarePercent) {
            returnNum = 4;
        } else if (randomRarity <= uncommPercent) {
            returnNum = 3;
        } else if (randomRarity <= commPercent) {
            returnNum = 2;
        } else {
            returnNum = 1;
        }
        return returnNum;
    }
	
	// Update is called once per frame
	void Update () {

	}
}
