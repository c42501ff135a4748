/*
 * Persistent singleton that gates startup on policy acceptance and then logs the player into
 * PlayFab by a path chosen per platform. Android logs in with the device's android_id. WebGL first
 * initialises the host page's API through JavaScript, which calls back into this object by its
 * GameObject name with "id|name|token", and then logs in with that token. Any other platform uses
 * an email login. Both routes end in OnLoginSuccess or OnLoginFailure. In IntroScene these either
 * start the data load or show a panel, and in other scenes they only refresh the connection state
 * or the server time.
 */
using UnityEngine;

[System.Serializable]
public class LoginManager : MonoBehaviour
{
    public static LoginManager Instance;
    public string AuthToken;
    public string KongregateUsername;
    /// <summary>
    /// Starts at the guest id, so the player counts as a guest until real user info arrives.
    /// </summary>
    public string KongregateUserId = "0";
    public bool APIInitialized = false;
    public bool PlayerLoggedIntoKongregate = false;
    private const string GUEST_KONGREGATE_ID = "0";
    private const string GUEST_KONGREGATE_USERNAME = "Guest";
    public bool isConnectedPlayfab = false;

    public bool newAccount = false;
    public GameObject blackBg;
    public GameObject kongGuestPanel;
    public GameObject playfabPanel;
    /// <summary>
    /// Stays "no" until a successful login stores the PlayFab id.
    /// </summary>
    public string playFabID = "no";

    //EU GDPR
    public GameObject dataGDPRPanel;
    public GameObject checkImage;
    public GameObject agreeButtonNo;

    // Use this for initialization
    void Awake()
    {
        // A duplicate created by reloading a scene destroys itself. The return keeps it from being
        // marked persistent or renamed.
        if (Instance == null)
        {
            Instance = this;
        }
        //If instance already exists and it's not this:
        else if (Instance != this)
        {

            //Then destroy this. This enforces our singleton pattern, meaning there can only ever be one instance of a LoginManager.
            Destroy(gameObject);
            return;
        }

        //Sets this to not be destroyed when reloading scene
        DontDestroyOnLoad(gameObject);

        //Assign it a name to find later.
        gameObject.name = "LoginManager";
    }


    // Use this for initialization
    void Start()
    {
        // "X" is the marker written by clickedPoliciesAgree; WebGL skips the policy panel
        // entirely.
        string agreedPolicies = PlayerPrefs.GetString("AcceptedPolicies", string.Empty);

        if (agreedPolicies == "X" || Application.platform == RuntimePlatform.WebGLPlayer)
        {
            startLoginStuff();
        }
        else
        {
            blackBg.SetActive(true);
            dataGDPRPanel.SetActive(true);
        }
    }

    public void clickedViewEULA()
    {
        Application.OpenURL("https://www.studio.example/eula");
    }

    public void clickedViewPolicies()
    {
        Application.OpenURL("https://www.studio.example/privacy-policy");
    }

    public void clickedAgreeCheckbox()
    {
        //black or checked
        if (!checkImage.activeSelf)
        {
            checkImage.SetActive(true);
            agreeButtonNo.SetActive(false);
        }
        else
        {
            checkImage.SetActive(false);
            agreeButtonNo.SetActive(true);
        }
    }

    public void clickedPoliciesAgree()
    {
        PlayerPrefs.SetString("AcceptedPolicies", "X");
        blackBg.SetActive(false);
        dataGDPRPanel.SetActive(false);
        startLoginStuff();
    }

    /// <summary>
    /// Needs IntroManager.Instance to exist, since the loading text is set before any login. The
    /// iPhone branch does nothing, so no login callback follows there.
    /// </summary>
    public void startLoginStuff()
    {
        Debug.Log("init login object");

        IntroManager.Instance.loadingText.text = "Retrieving User Data...";
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            Debug.Log("playing on Android");
            AndroidJavaClass actClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject activity = actClass.GetStatic<AndroidJavaObject>("currentActivity");

            AndroidJavaObject contentResolver = activity.Call<AndroidJavaObject>("getContentResolver");

            AndroidJavaClass secure = new AndroidJavaClass("android.provider.Settings$Secure");
            // Reads Settings.Secure android_id through JNI. With CreateAccount true, the first
            // login from a device creates the account.
            string deviceId = secure.CallStatic<string>("getString", contentResolver, "android_id");

            PlayFab.PlayFabSettings.TitleId = "TITLE_ID_PLACEHOLDER";

            var loginRequest = new PlayFab.ClientModels.LoginWithAndroidDeviceIDRequest
            {
                TitleId = "TITLE_ID_PLACEHOLDER",
                AndroidDeviceId = deviceId,
                CreateAccount = true
            };

            PlayFab.PlayFabClientAPI.LoginWithAndroidDeviceID(loginRequest, OnLoginSuccess, OnLoginFailure);
        }
        else if (Application.platform == RuntimePlatform.WebGLPlayer)
        {
            Debug.Log("playing on Kong");
            // The API is set up once, and the guard stops a second call from registering the host
            // callbacks again.
            if (!APIInitialized)
            {
                initKongAPI();
            }
        }
        else
        {
            Debug.Log("playing in editor");
            PlayFab.PlayFabSettings.TitleId = "TITLE_ID_PLACEHOLDER";

            PlayFab.ClientModels.LoginWithEmailAddressRequest request = new PlayFab.ClientModels.LoginWithEmailAddressRequest()
            {
                TitleId = "TITLE_ID_PLACEHOLDER",
                Email = "editor.user@mail.example",
                Password = "PASSWORD_PLACEHOLDER"
            };

            PlayFab.PlayFabClientAPI.LoginWithEmailAddress(request, OnLoginSuccess, OnLoginFailure);
        }

    }

    public void initKongAPI()
    {
        Debug.Log("try init API");
        // If the host support object is missing, only a console message is written and no login
        // follows. Otherwise it calls OnKongregateAPILoaded on the GameObject named
        // "LoginManager", which is why Awake assigns that name.
        Application.ExternalEval(
            @"
			if(typeof(kongregateUnitySupport) != 'undefined'){
        		kongregateUnitySupport.initAPI('LoginManager', 'OnKongregateAPILoaded');
      		}else{
				console.log('kongregateUnitySupport undefined');
			}"
        );
    }

    public void OnKongregateAPILoaded(string userInfoString)
    {
        this.APIInitialized = true;
        Debug.Log("Kongregate API loaded");
        // Registers a host login listener, so a guest who signs in later reaches
        // OnKongregateUserInfo again with fresh "id|name|token" data.
        Application.ExternalEval(
          @"
            console.log('adding login handler');
            kongregate.services.addEventListener('login', function(){
                var unityObject = kongregateUnitySupport.getUnityObject();
                var services = kongregate.services;
                var params=[services.getUserId(), services.getUsername(),
                services.getGameAuthToken()].join('|');
                unityObject.SendMessage('LoginManager', 'OnKongregateUserInfo', params);
            });
        ");

        // The info delivered with the API load is handled at once, without waiting for a login
        // event.
        OnKongregateUserInfo(userInfoString);
    }

    public void OnKongregateUserInfo(string userInfoString)
    {
        // Expects at least three '|'-separated parts, e.g. "42|player|abc" gives id 42, name
        // player and token abc. Fewer parts throw on indexing.
        string[] userInfoParams = userInfoString.Split('|');
        this.KongregateUserId = userInfoParams[0];
        this.KongregateUsername = userInfoParams[1];
        this.AuthToken = userInfoParams[2];
        // Either guest marker is enough to stop here and show the guest panel without any PlayFab
        // login.
        if (this.KongregateUsername == GUEST_KONGREGATE_USERNAME || this.KongregateUserId == GUEST_KONGREGATE_ID)
        {
            Debug.Log("playing as guest");
            blackBg.SetActive(true);
            kongGuestPanel.SetActive(true);
        }
        else
        {
            Debug.Log("signed in to Kong");

            blackBg.SetActive(false);
            kongGuestPanel.SetActive(false);

            // Set before logging in so that OnLoginSuccess can use the host username for a newly
            // created account.
            this.PlayerLoggedIntoKongregate = true;
            PlayFab.PlayFabSettings.TitleId = "KONG_TITLE_ID_PLACEHOLDER";

            var request = new PlayFab.ClientModels.LoginWithKongregateRequest
            {
                TitleId = "KONG_TITLE_ID_PLACEHOLDER",
                KongregateId = KongregateUserId,
                AuthTicket = AuthToken,
                CreateAccount = true
            };
            PlayFab.PlayFabClientAPI.LoginWithKongregate(request, OnLoginSuccess, OnLoginFailure);
        }
    }

    /// <summary>
    /// Repeats the platform login without the policy or API setup. On WebGL it reuses the id and
    /// token stored by the last OnKongregateUserInfo call.
    /// </summary>
    public void tryLogInPlayFab()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            Debug.Log("playing on Android");
            AndroidJavaClass actClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject activity = actClass.GetStatic<AndroidJavaObject>("currentActivity");

            AndroidJavaObject contentResolver = activity.Call<AndroidJavaObject>("getContentResolver");

            AndroidJavaClass secure = new AndroidJavaClass("android.provider.Settings$Secure");
            string deviceId = secure.CallStatic<string>("getString", contentResolver, "android_id");

            PlayFab.PlayFabSettings.TitleId = "TITLE_ID_PLACEHOLDER";

            var loginRequest = new PlayFab.ClientModels.LoginWithAndroidDeviceIDRequest
            {
                TitleId = "TITLE_ID_PLACEHOLDER",
                AndroidDeviceId = deviceId,
                CreateAccount = true
            };

            PlayFab.PlayFabClientAPI.LoginWithAndroidDeviceID(loginRequest, OnLoginSuccess, OnLoginFailure);
        }
        else if (Application.platform == RuntimePlatform.WebGLPlayer)
        {
            Debug.Log("playing on Kong");
            PlayFab.PlayFabSettings.TitleId = "KONG_TITLE_ID_PLACEHOLDER";

            var request = new PlayFab.ClientModels.LoginWithKongregateRequest
            {
                TitleId = "KONG_TITLE_ID_PLACEHOLDER",
                KongregateId = KongregateUserId,
                AuthTicket = AuthToken,
                CreateAccount = true
            };
            PlayFab.PlayFabClientAPI.LoginWithKongregate(request, OnLoginSuccess, OnLoginFailure);
        }
        else
        {
            Debug.Log("playing in editor");
            PlayFab.PlayFabSettings.TitleId = "TITLE_ID_PLACEHOLDER";

            PlayFab.ClientModels.LoginWithEmailAddressRequest request = new PlayFab.ClientModels.LoginWithEmailAddressRequest()
            {
                TitleId = "TITLE_ID_PLACEHOLDER",
                Email = "editor.test@mail.example",
                Password = "PASSWORD_PLACEHOLDER"
            };

            PlayFab.PlayFabClientAPI.LoginWithEmailAddress(request, OnLoginSuccess, OnLoginFailure);
        }
    }

    void OnLoginSuccess(PlayFab.ClientModels.LoginResult result)
    {
        Debug.Log("logged into playfab");
        isConnectedPlayfab = true;
        playFabID = result.PlayFabId;

        // A newly created account gets the host username if the player came in through the host
        // login, and "Nobody" otherwise.
        if (result.NewlyCreated)
        {
            newAccount = true;
            if (PlayerLoggedIntoKongregate)
            {
                DataManager.Instance.updatePlayfabDisplayName(KongregateUsername);
            }
            else
            {
                DataManager.Instance.updatePlayfabDisplayName("Nobody");
            }
        }

        // In IntroScene a login leads straight to the data load. In any other scene only the
        // server time is refreshed.
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "IntroScene")
        {
            IntroManager.Instance.startLoading();
        }
        else
        {
            // The time request waits until GameManager exists, and its errors are ignored, so
            // currServerTime keeps its previous value.
            if (GameManager.Instance != null)
            {
                //make sure everything else is loaded
                PlayFab.PlayFabClientAPI.GetTime(new PlayFab.ClientModels.GetTimeRequest() { }, result2 =>
                {
                    GameManager.Instance.currServerTime = result2.Time;
                    Debug.Log("successfulled check server stuff... server time: " + GameManager.Instance.currServerTime);
                },
                    error2 => {
                    });
            }
        }
    }

    /// <summary>
    /// Outside IntroScene this only clears the connection flag.
    /// </summary>
    void OnLoginFailure(PlayFab.PlayFabError error)
    {
        Debug.Log("failed to login to playfab");
        isConnectedPlayfab = false;

        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "IntroScene")
        {
            // Non-WebGL platforms carry on to the data load without a connection, while WebGL
            // stops and shows the PlayFab panel over the dark background.
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                IntroManager.Instance.startLoading();
            }
            else if (Application.platform == RuntimePlatform.Android)
            {
                IntroManager.Instance.startLoading();
            }
            else if (Application.platform == RuntimePlatform.WebGLPlayer)
            {
                blackBg.SetActive(true);
                playfabPanel.SetActive(true);
            }
            else
            {
                IntroManager.Instance.startLoading();
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
    }
}
