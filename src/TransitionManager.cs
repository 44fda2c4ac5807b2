/*
 * Fades a full-screen Image in and out to cover scene changes. Transition records the current
 * build index, enables the image and starts fading in; Update then loads the target scene
 * asynchronously once the image is opaque. With fadeValue at -1, which is also its starting value,
 * the image fades out and is then disabled.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

using UnityEngine.UI;

public class TransitionManager : MonoBehaviour {

    /// <summary>
    /// Set in Awake, so the most recently awakened instance is the one Instance returns.
    /// </summary>
    private static TransitionManager instance;

    public Image fader;
    private static int sceneNo;
    private static int previousSceneNo = -1;
    public int fadeValue = -1;

    void Awake()
    {
        instance = this;
    }

    public static TransitionManager Instance
    {
        get
        {
            return instance;
        }
    }

	// Use this for initialization
	void Start () {
        fader = GetComponent<Image>();
        fader.enabled = true;
	}
	
	// Update is called once per frame
	void Update () {

        // Alpha moves 5 per second, so at 60 fps it changes about 0.083 per frame and a full fade
        // takes about 0.2 s.
        fader.color = new Color(fader.color.r, fader.color.g, fader.color.b, fader.color.a + (fadeValue * Time.deltaTime * 5));

        if (fadeValue == 1)
        {
            if (fader.color.a >= 1)
            {
                // Zeroing fadeValue stops further alpha changes, so the load starts only once.
                fadeValue = 0;
                Application.LoadLevelAsync(sceneNo);
            }
        }

        if (fadeValue == -1)
        {
            if (fader.color.a <= 0)
            {
                fadeValue = 0;
                fader.enabled = false;
            }
        }
	}

    public void Transition(int scene)
    {
        // Keep the current scene so that TransitionBack can return to it.
        previousSceneNo = SceneManager.GetActiveScene().buildIndex;
        sceneNo = scene;
        fadeValue = 1;
        fader.enabled = true;
    }

    public void TransitionBack()
    {
        // Transition overwrites previousSceneNo with the current scene first, so repeated calls
        // alternate between the same two scenes.
        Transition(previousSceneNo);
    }
}
