/*
 * Runs in-app purchases in a web build by sending JavaScript to the hosting Kongregate page and
 * granting the bought product when the page calls back. Each buy method checks LoginManager for a
 * logged-in player, shows the purchasing screen through initiatePurchase, stores the product id in
 * savePurchaseId and asks the page to purchase that id. The page's callback reaches this object by
 * name through SendMessage and lands in OnKongregatePurchaseResultSuccess or
 * OnKongregatePurchaseResultFailed. Success passes the stored id to grantPurchase, which updates
 * GameManager counters and flags and saves. Both callbacks then clear the stored id.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class IAPManagerKong : MonoBehaviour 
{
	/// <summary>
	/// Assigned in Awake to the instance that awoke last, so other scripts can reach the purchase
	/// methods through it after Awake has run.
	/// </summary>
	public static IAPManagerKong Instance;

	/// <summary>
	/// Product id of the purchase in flight, read by the success callback. The page's callbacks
	/// send an empty string, so this field is the only record of what was bought. Starting a second
	/// purchase before the first callback arrives replaces it.
	/// </summary>
	private string savePurchaseId;

	void Awake () 
	{
		Instance = this;
	}
		
	void Start () 
	{
		// The page-side scripts call SendMessage on an object named IAPManagerKong, so this name
		// must match the string in every purchase script, or no result reaches this class.
		gameObject.name = "IAPManagerKong";
	}		

	// shows success, grants the product and saves; shared with IAPManagerMobile (the parameter hides the field)
	public void grantPurchase(string savePurchaseId){
		Debug.Log ("purchase success");

		// hide purchase screens show success
		UIManager.Instance.iapBlackBg.SetActive(true);
		UIManager.Instance.iapPurchasing.SetActive(false);
		UIManager.Instance.iapSuccessful.SetActive(true);
					
		// add gems of each package
		if(savePurchaseId == "idlehd.250gems")
		{
			// Each gem package adds the same amount to gemsAmt and to amtBoughtFromIAPs, and a
			// fixed amount to both statMoneySpent and leadMoneySpent. For example, idlehd.600gems
			// adds 600, 600, 4 and 4. An id that matches no branch, including an empty string,
			// grants nothing but still shows the success panel and saves.
			GameManager.Instance.gemsAmt += 250;

			GameManager.Instance.amtBoughtFromIAPs += 250;

			// track stat
			GameManager.Instance.statMoneySpent += 2;

			// track money spent for leaderboard
			GameManager.Instance.leadMoneySpent += 2;
		}
		else if(savePurchaseId == "idlehd.600gems")
		{
			GameManager.Instance.gemsAmt += 600;

			GameManager.Instance.amtBoughtFromIAPs += 600;

			// track stat
			GameManager.Instance.statMoneySpent += 4;

			// track money spent for leaderboard
			GameManager.Instance.leadMoneySpent += 4;
		}
		else if(savePurchaseId == "idlehd.1750gems")
		{
			GameManager.Instance.gemsAmt += 1750;

			GameManager.Instance.amtBoughtFromIAPs += 1750;

			// track stat
			GameManager.Instance.statMoneySpent += 10;

			// track money spent for leaderboard
			GameManager.Instance.leadMoneySpent += 10;
		}
		else if (savePurchaseId == "idlehd.4000gems")
		{
			GameManager.Instance.gemsAmt += 4000;	

			GameManager.Instance.amtBoughtFromIAPs += 4000;	

			// track stat
			GameManager.Instance.statMoneySpent += 20;

			// track money spent for leaderboard
			GameManager.Instance.leadMoneySpent += 20;
		}
		else if(savePurchaseId == "idlehd.12500gems")
		{
			GameManager.Instance.gemsAmt += 12500;

			GameManager.Instance.amtBoughtFromIAPs += 12500;

			// track stat
			GameManager.Instance.statMoneySpent += 50;

			// track money spent for leaderboard
			GameManager.Instance.leadMoneySpent += 50;
		}
		else if(savePurchaseId == "idlehd.2xspeed")
		{
			// Sets both the ownership flag and the setting, so doubled speed is switched on at
			// once as well as unlocked.
			GameManager.Instance.iap2xGameSpeed = true;

			GameManager.Instance.settings2xGameSpeed = true;

			// track stat
			GameManager.Instance.statMoneySpent += 10;

			// track money spent for leaderboard
			GameManager.Instance.leadMoneySpent += 10;
		}
		else if(savePurchaseId == "idlehd.tournboost")
		{
			GameManager.Instance.iapTournBoost = true;

			// track stat
			GameManager.Instance.statMoneySpent += 3;

			// track money spent for leaderboard
			GameManager.Instance.leadMoneySpent += 3;

			// add boost to tourns
			TournamentManager.Instance.openPvpMenu();
		}
		else if(savePurchaseId == "idlehd.commclass1")
		{
			// The flag is set before updateCell so the refreshed cell reads the purchased state
			// and can show its select button in place of the purchase button.
			GameManager.Instance.iapCommClass1 = true;

			// track stat
			GameManager.Instance.statMoneySpent += 12;

			// track money spent for leaderboard
			GameManager.Instance.leadMoneySpent += 12;

			// update count
			UIManager.Instance.iapCommClass1.updateCell();
		}
		else if(savePurchaseId == "idlehd.commclass2")
		{
			// Same order as the first class: the flag is set first, then the matching UIManager
			// cell is refreshed.
			GameManager.Instance.iapCommClass2 = true;

			// track stat
			GameManager.Instance.statMoneySpent += 6;

			// track money spent for leaderboard
			GameManager.Instance.leadMoneySpent += 6;

			// update count
			UIManager.Instance.iapCommClass2.updateCell();
		}
		else if(savePurchaseId == "idlehd.commclass3")
		{
			// Same order again: the flag is set first, then the third cell is refreshed.
			GameManager.Instance.iapCommClass3 = true;

			// track stat
			GameManager.Instance.statMoneySpent += 9;

			// track money spent for leaderboard
			GameManager.Instance.leadMoneySpent += 9;

			// update count
			UIManager.Instance.iapCommClass3.updateCell();
		}
		else if(savePurchaseId == "idlehd.3xemeralds")
		{
			// Unlocks the emerald buff and also grants 750 gems, which are counted in
			// amtBoughtFromIAPs like a gem package.
			GameManager.Instance.iap3xEmeralds = true;

			GameManager.Instance.gemsAmt += 750;

			GameManager.Instance.amtBoughtFromIAPs += 750;

			// track stat
			GameManager.Instance.statMoneySpent += 15;

			// track money spent for leaderboard
			GameManager.Instance.leadMoneySpent += 15;

			// emeralds earned buff
			GameManager.Instance.q1Reward *= 3;
			// Multiplies the current values of q1Reward to q6Reward in place, so a q2Reward of 40
			// becomes 120. The stored values keep the tripled amount from here on.
			GameManager.Instance.q2Reward *= 3;
			GameManager.Instance.q3Reward *= 3;
			GameManager.Instance.q4Reward *= 3;
			GameManager.Instance.q5Reward *= 3;
			GameManager.Instance.q6Reward *= 3;
		}

		// save any gems
		DataManager.Instance.saveData(true);
	}

	// callback for success purchase of items via kong
	public void OnKongregatePurchaseResultSuccess(string notUsed){
		// The argument is unused because the page sends an empty string. The grant comes from
		// savePurchaseId, which is why the id is cleared only after this call. The script that
		// follows lists the player's items on the page and calls useItemInstance on every returned
		// item, not only the one just bought.
		grantPurchase(savePurchaseId);

		// consume the item after
		Application.ExternalEval(@"
            kongregate.mtx.requestUserItemList(null, function(result){
                console.log('requestUserItemList result:');
                console.log(result);
                if(result.success){
                    for(var i = 0; i < result.data.length; i++ ){
                        var item = result.data[i];
                        console.log('consuming '+item.identifier+' id: '+item.id);
                        kongregate.mtx.useItemInstance(item.id, function(result){
                            console.log('consume item '+result.id+' result: '+result.success);
                        });
                     }
                }else{
                    console.log('request user items failed');
                }
            });");

		// clear save id
		savePurchaseId = string.Empty;
	}

	// failed purchase of items via kong
	public void OnKongregatePurchaseResultFailed(string notUsed){
		// Shows the failure panel in place of the success panel, grants nothing and leaves every
		// GameManager value unchanged. The stored id is then cleared.
		Debug.Log ("purchase failed");

		// hide purchase screens show failure
		UIManager.Instance.iapBlackBg.SetActive(true);
		UIManager.Instance.iapPurchasing.SetActive(false);
		UIManager.Instance.iapFailed.SetActive(true);

		// clear save id
		savePurchaseId = string.Empty;
	}
		
	/// <summary>
	/// For a logged-in player, opens the page's Kred purchase dialog on its offers view. No product
	/// id is stored and no callback comes back to this class. A player who is not logged in gets
	/// the registration box instead.
	/// </summary>
	public void getKongKreds()
	{
		if (!LoginManager.Instance.PlayerLoggedIntoKongregate)
		{
			Application.ExternalEval (@"
                kongregate.services.showRegistrationBox();
            ");
		}
		else
		{
			Debug.Log ("open kong offers");

			Application.ExternalCall("kongregate.mtx.showKredPurchaseDialog", "offers");
		}
	}

	/// <summary>
	/// Every buy method follows the same order. Without a logged-in player, only the registration
	/// box is shown and no state changes. Otherwise the purchasing screen goes up, the id is
	/// stored, and then the page is asked to buy. The id in savePurchaseId must equal the one in
	/// the script, because grantPurchase matches only the stored id.
	/// </summary>
	public void buy2xGameSpeed()
	{
		if (!LoginManager.Instance.PlayerLoggedIntoKongregate)
		{
			Application.ExternalEval (@"
                kongregate.services.showRegistrationBox();
            ");
		}
		else
		{
			initiatePurchase ();

			// Stored before the request is sent, so it is in place whenever the page's callback
			// arrives.
			savePurchaseId = "idlehd.2xspeed";

			// purchase item
			Application.ExternalEval (@"
	            kongregate.mtx.purchaseItems(['idlehd.2xspeed'], function(result){
	                var unityObject = kongregateUnitySupport.getUnityObject();
	                if(result.success){
	                    unityObject.SendMessage('IAPManagerKong', 'OnKongregatePurchaseResultSuccess', '');
	                }else{
	                    unityObject.SendMessage('IAPManagerKong', 'OnKongregatePurchaseResultFailed', '');
	                }
	            });");
		}
	}

	/// <summary>
	/// Same flow as buy2xGameSpeed, for idlehd.3xemeralds.
	/// </summary>
	public void buy3xEmeralds()
	{
		if (!LoginManager.Instance.PlayerLoggedIntoKongregate)
		{
			Application.ExternalEval (@"
                kongregate.services.showRegistrationBox();
            ");
		}
		else
		{
			initiatePurchase ();

			savePurchaseId = "idlehd.3xemeralds";

			// purchase item
			Application.ExternalEval (@"
	            kongregate.mtx.purchaseItems(['idlehd.3xemeralds'], function(result){
	                var unityObject = kongregateUnitySupport.getUnityObject();
	                if(result.success){
	                    unityObject.SendMessage('IAPManagerKong', 'OnKongregatePurchaseResultSuccess', '');
	                }else{
	                    unityObject.SendMessage('IAPManagerKong', 'OnKongregatePurchaseResultFailed', '');
	                }
	            });");
		}
	}

	public void buyTournBoost()
	{
		// hide menu
		UIManager.Instance.closeTournBoostPanel();

		// The tournament boost panel is closed before the login check, so it is hidden even when
		// only the registration box follows.
		if (!LoginManager.Instance.PlayerLoggedIntoKongregate)
		{
			Application.ExternalEval (@"
                kongregate.services.showRegistrationBox();
            ");
		}
		else
		{
			initiatePurchase ();

			savePurchaseId = "idlehd.tournboost";

			// purchase item
			Application.ExternalEval (@"
	            kongregate.mtx.purchaseItems(['idlehd.tournboost'], function(result){
	                var unityObject = kongregateUnitySupport.getUnityObject();
	                if(result.success){
	                    unityObject.SendMessage('IAPManagerKong', 'OnKongregatePurchaseResultSuccess', '');
	                }else{
	                    unityObject.SendMessage('IAPManagerKong', 'OnKongregatePurchaseResultFailed', '');
	                }
	            });");
		}
	}

	/// <summary>
	/// Same flow, for idlehd.commclass1. On success, grantPurchase also refreshes the matching
	/// UIManager cell.
	/// </summary>
	public void buyCommClass1()
	{
		if (!LoginManager.Instance.PlayerLoggedIntoKongregate)
		{
			Application.ExternalEval (@"
                kongregate.services.showRegistrationBox();
            ");
		}
		else
		{
			initiatePurchase ();

			savePurchaseId = "idlehd.commclass1";

			// purchase item
			Application.ExternalEval (@"
	            kongregate.mtx.purchaseItems(['idlehd.commclass1'], function(result){
	                var unityObject = kongregateUnitySupport.getUnityObject();
	                if(result.success){
	                    unityObject.SendMessage('IAPManagerKong', 'OnKongregatePurchaseResultSuccess', '');
	                }else{
	                    unityObject.SendMessage('IAPManagerKong', 'OnKongregatePurchaseResultFailed', '');
	                }
	            });");
		}

	}

	public void buyCommClass2()
	{
		if (!LoginManager.Instance.PlayerLoggedIntoKongregate)
		{
			Application.ExternalEval (@"
                kongregate.services.showRegistrationBox();
            ");
		}
		else
		{
			initiatePurchase ();

			savePurchaseId = "idlehd.commclass2";

			// purchase item
			Application.ExternalEval (@"
	            kongregate.mtx.purchaseItems(['idlehd.commclass2'], function(result){
	                var unityObject = kongregateUnitySupport.getUnityObject();
	                if(result.success){
	                    unityObject.SendMessage('IAPManagerKong', 'OnKongregatePurchaseResultSuccess', '');
	                }else{
	                    unityObject.SendMessage('IAPManagerKong', 'OnKongregatePurchaseResultFailed', '');
	                }
	            });");
		}
	}

	public void buyCommClass3()
	{
		if (!LoginManager.Instance.PlayerLoggedIntoKongregate)
		{
			Application.ExternalEval (@"
                kongregate.services.showRegistrationBox();
            ");
		}
		else
		{
			initiatePurchase ();

			savePurchaseId = "idlehd.commclass3";

			// purchase item
			Application.ExternalEval (@"
	            kongregate.mtx.purchaseItems(['idlehd.commclass3'], function(result){
	                var unityObject = kongregateUnitySupport.getUnityObject();
	                if(result.success){
	                    unityObject.SendMessage('IAPManagerKong', 'OnKongregatePurchaseResultSuccess', '');
	                }else{
	                    unityObject.SendMessage('IAPManagerKong', 'OnKongregatePurchaseResultFailed', '');
	                }
	            });");
		}

	}
		
	/// <summary>
	/// Gem packages use the same flow. The number in each method name is the amount grantPurchase
	/// adds to gemsAmt; for example, buy250Gems leads to +250 gems.
	/// </summary>
	public void buy250Gems()
	{
		if (!LoginManager.Instance.PlayerLoggedIntoKongregate)
		{
			Application.ExternalEval (@"
                kongregate.services.showRegistrationBox();
            ");
		}
		else
		{
			initiatePurchase ();

			savePurchaseId = "idlehd.250gems";

			// purchase gems
			Application.ExternalEval (@"
	            kongregate.mtx.purchaseItems(['idlehd.250gems'], function(result){
	                var unityObject = kongregateUnitySupport.getUnityObject();
	                if(result.success){
	                    unityObject.SendMessage('IAPManagerKong', 'OnKongregatePurchaseResultSuccess', '');
	                }else{
	                    unityObject.SendMessage('IAPManagerKong', 'OnKongregatePurchaseResultFailed', '');
	                }
	            });");
		}
	}
		
	public void buy600Gems()
	{
		if (!LoginManager.Instance.PlayerLoggedIntoKongregate)
		{
			Application.ExternalEval (@"
                kongregate.services.showRegistrationBox();
            ");
		}
		else
		{
			initiatePurchase ();

			savePurchaseId = "idlehd.600gems";

			// purchase gems
			Application.ExternalEval (@"
	            kongregate.mtx.purchaseItems(['idlehd.600gems'], function(result){
	                var unityObject = kongregateUnitySupport.getUnityObject();
	                if(result.success){
	                    unityObject.SendMessage('IAPManagerKong', 'OnKongregatePurchaseResultSuccess', '');
	                }else{
	                    unityObject.SendMessage('IAPManagerKong', 'OnKongregatePurchaseResultFailed', '');
	                }
	            });");
		}
	}

	public void buy1750Gems()
	{
		if (!LoginManager.Instance.PlayerLoggedIntoKongregate)
		{
			Application.ExternalEval (@"
                kongregate.services.showRegistrationBox();
            ");
		}
		else
		{
			initiatePurchase ();

			savePurchaseId = "idlehd.1750gems";

			// purchase gems
			Application.ExternalEval (@"
	            kongregate.mtx.purchaseItems(['idlehd.1750gems'], function(result){
	                var unityObject = kongregateUnitySupport.getUnityObject();
	                if(result.success){
	                    unityObject.SendMessage('IAPManagerKong', 'OnKongregatePurchaseResultSuccess', '');
	                }else{
	                    unityObject.SendMessage('IAPManagerKong', 'OnKongregatePurchaseResultFailed', '');
	                }
	            });");
		}
	}

	public void buy4000Gems()
	{
		if (!LoginManager.Instance.PlayerLoggedIntoKongregate)
		{
			Application.ExternalEval (@"
                kongregate.services.showRegistrationBox();
            ");
		}
		else
		{
			initiatePurchase ();

			savePurchaseId = "idlehd.4000gems";

			// purchase gems
			Application.ExternalEval (@"
	            kongregate.mtx.purchaseItems(['idlehd.4000gems'], function(result){
	                var unityObject = kongregateUnitySupport.getUnityObject();
	                if(result.success){
	                    unityObject.SendMessage('IAPManagerKong', 'OnKongregatePurchaseResultSuccess', '');
	                }else{
	                    unityObject.SendMessage('IAPManagerKong', 'OnKongregatePurchaseResultFailed', '');
	                }
	            });");
		}
	}

	public void buy12500Gems()
	{
		if (!LoginManager.Instance.PlayerLoggedIntoKongregate)
		{
			Application.ExternalEval (@"
                kongregate.services.showRegistrationBox();
            ");
		}
		else
		{
			initiatePurchase ();

			savePurchaseId = "idlehd.12500gems";

			// purchase gems
			Application.ExternalEval (@"
	            kongregate.mtx.purchaseItems(['idlehd.12500gems'], function(result){
	                var unityObject = kongregateUnitySupport.getUnityObject();
	                if(result.success){
	                    unityObject.SendMessage('IAPManagerKong', 'OnKongregatePurchaseResultSuccess', '');
	                }else{
	                    unityObject.SendMessage('IAPManagerKong', 'OnKongregatePurchaseResultFailed', '');
	                }
	            });");
		}
	}

	/// <summary>
	/// Only shows the black background and the purchasing panel. The success and failure callbacks
	/// later hide the purchasing panel and show the result, and nothing here hides it if the page
	/// never calls back.
	/// </summary>
	public void initiatePurchase()
	{
		// show purchasing menu
		Debug.Log ("purchase initiated");

		// reveal purchasing screen
		UIManager.Instance.iapBlackBg.SetActive(true);
		UIManager.Instance.iapPurchasing.SetActive(true);
	}
}
