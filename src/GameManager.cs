using UnityEngine;

/// <summary>
/// Persistent singleton exposing pause events, Flurry session handling and the saved high score.
/// </summary>
public class GameManager : MonoBehaviour
{
    public static GameManager Instance { get; private set; }

    /// <summary>
    /// The instance of the game manager. To be able to do something when the game is paused/unpaused, subscribe to
    /// OnGamePaused or OnGameUnpaused. To pause or unpause the game, use the Paused property. Read it to see if the
    /// game is paused and write to it to pause/unpause the game.
    /// 
    /// For example:
    /// GameManager.Instance.OnGamePaused += delegate { do whatever you want: stop dude's movement, etc. } 
    /// GameManager.Instance.OnGameUnpaused += delegate { do whatever you want: make the dude move, etc. } 
    /// GameManager.Instance.Paused = true;
    /// GameManager.Instance.Paused = false;
    /// </summary>

    public delegate void GameManagerEvent();

    public event GameManagerEvent OnGamePaused;

    public event GameManagerEvent OnGameUnpaused;

    private bool paused;

    private string FLURRY_API = "FLURRY_API_KEY_PLACEHOLDER";

    public bool Paused
    {
        get
        {
            return paused;
        }
        set
        {
            // Events fire only on an actual change, so setting the same value twice raises
            // nothing.
            if (paused != value)
            {
                paused = value;
                if (paused)
                {
                    // GamePaused is subscribed in Awake, so the event always has at least one
                    // handler on the surviving instance.
                    OnGamePaused();
                }
                else
                {
                    OnGameUnpaused();
                }
            }
        }
    }

    void Awake()
    {
        // A duplicate destroys itself and returns before subscribing, so handlers are attached
        // only once.
        if (GameManager.Instance != null && GameManager.Instance != this)
        {
            GameObject.Destroy(gameObject);
            Debug.Log("Destroy GameManager instances");
            return;
        }
        GameManager.Instance = this;
        GameObject.DontDestroyOnLoad(this);
        //send events to both log methods
        GameManager.Instance.OnGamePaused += new GameManagerEvent(GamePaused);
        GameManager.Instance.OnGameUnpaused += new GameManagerEvent(GameUnpaused);
    }

    //----------------------------------
    //----------------------------------
    //----------------------------------
    // Start
    //----------------------------------
    //----------------------------------
    //----------------------------------
    // Use this for initialization
    void Start()
    {
        // Starts the first analytics session; later sessions are opened on each unpause or app
        // resume.
        FlurryAgent.Instance.onStartSession(FLURRY_API);
    }

    //----------------------------------
    //----------------------------------
    //----------------------------------
    // Update
    //----------------------------------
    //----------------------------------
    //----------------------------------
    // Update is called once per frame
    void Update()
    {

    }

    //----------------------------------
    //----------------------------------
    //----------------------------------
    // Destory
    //----------------------------------
    //----------------------------------
    //----------------------------------
    void OnDestroy()
    {
        Debug.Log("*** GameManager Destroyed");
        // Closes the session when the surviving manager is destroyed, such as at app exit.
        FlurryAgent.Instance.onEndSession();
    }

    //----------------------------------
    //----------------------------------
    //----------------------------------
    // OnApplicationPause
    //----------------------------------
    //----------------------------------
    //----------------------------------
    void OnApplicationPause(bool pauseStatus)
    {
        // Backgrounding the app ends the Flurry session and resuming opens a new one, independent
        // of the Paused property.
        if (pauseStatus)
        {
            GamePaused();
        }
        else
        {
            GameUnpaused();
        }
    }

    //----------------------------------
    //----------------------------------
    //----------------------------------
    // GamePaused
    //----------------------------------
    //----------------------------------
    //----------------------------------
    void GamePaused()
    {
        Debug.Log("*** GameManager GamePaused");
        FlurryAgent.Instance.onEndSession();
    }

    //----------------------------------
    //----------------------------------
    //----------------------------------
    // GameUnpaused
    //----------------------------------
    //----------------------------------
    //----------------------------------
    void GameUnpaused()
    {
        Debug.Log("*** GameManager GameUnpaused");
        FlurryAgent.Instance.onStartSession(FLURRY_API);
    }

    public void SaveHighScore(int score)
    {
        // Overwrites unconditionally; the caller must compare against GetHighScore first.
        PlayerPrefs.SetInt("HighScore", score);
        PlayerPrefs.Save();
    }

    public int GetHighScore()
    {
        // Returns 0 when no score has been saved yet.
        return PlayerPrefs.GetInt("HighScore");
    }

}
