/*
 * Drives the intro scene: startLoading hands off to the data loader, and startLoadingScene loads
 * the game scene in the background while showing percentage text and a progress bar. Scene
 * activation is held back until loading reaches its final stage.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class IntroManager : MonoBehaviour
{
    public static IntroManager Instance;
    public Text loadingText;
    public Slider progressBar;

	// Use this for initialization
    void Awake () {
        Instance = this;
    }
	
	// Use this for initialization
	void Start () {
        //contained in LoginManager
	}

    public void startLoading()
    {
        DataManager.Instance.loadData();
    }
	
    public void startLoadingScene()
    {
        StartCoroutine(AsynchronousLoad("GameScene"));
    }

    /// <summary>
    /// The first yield defers the load by one frame.
    /// </summary>
    IEnumerator AsynchronousLoad(string scene)
    {
        yield return null;

        AsyncOperation ao = SceneManager.LoadSceneAsync(scene);
        // With activation off, progress stops at 0.9, so dividing by 0.9 maps it to 0–1, e.g. 0.45
        // shows 50%.
        ao.allowSceneActivation = false;

        while (!ao.isDone)
        {
            // [0, 0.9] > [0, 1]
            float progress = Mathf.Clamp01(ao.progress / 0.9f);

            loadingText.text = "载 入 中 " + (progress*100f).ToString("f0") + "%";
            progressBar.value = progress;

            // Loading completed
            if (ao.progress == 0.9f)
            {
                progressBar.value = 1f;
                // Once activation is allowed, the scene switches and isDone ends the loop.
                ao.allowSceneActivation = true;
            }

            yield return null;
        }
    }
}
