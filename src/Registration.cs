/*
 * Signs the player in to Google Play Games at startup. Start gives Connection the error screen,
 * and only if the connection check passes does it activate the platform and authenticate. On
 * success it reports a sign-in achievement, shows the display name, stores it in GameManager and
 * calls Connect. On failure it shows the error screen. Restart and LogOut reload the active scene
 * to start over.
 */
using UnityEngine;
using UnityEngine.UI;
using GooglePlayGames;
using UnityEngine.SocialPlatforms;

public class Registration : MonoBehaviour {
    public Text name_text;
    GameManager game_manager;
    public GameObject stand_by_screen;
    public GameObject connection_error_screen;
	// Use this for initialization
	public void Start () {
        game_manager = GetComponent<GameManager>();
        // Assigned before any call into Connection in this class.
        Connection.error_screen = connection_error_screen;
        if (Connection.CheckConnection())
        {
            PlayGamesPlatform.DebugLogEnabled = true;
            // Activate the Google Play Games platform
            PlayGamesPlatform.Activate();
            Authenticate();
        }
    }
    public void Restart()
    {
        // Shows the stand-by screen, then reloads the current scene so every scene object's Start
        // runs again.
        stand_by_screen.SetActive(true);
        UnityEngine.SceneManagement.SceneManager.LoadScene(UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
    }
    public void Authenticate()
    {
        CustomDebug.PushDebug("trying to auth");
        // The callback may run later; the name and Connect are used only after a successful
        // sign-in.
        Social.localUser.Authenticate((bool _success) =>
        {
            if (_success)
            {
                Social.ReportProgress("ACHIEVEMENT_ID_SIGN_IN", 100.0f, (bool _b) =>
                {
                });
                string user_name = PlayGamesPlatform.Instance.GetUserDisplayName();
                name_text.text = user_name;
                game_manager.player_name = user_name;
                game_manager.Connect();
            }
            else
            {
                Connection.ErrorScreen(true);
                CustomDebug.PushDebug("auth failed");
            }
        });
    }
    public void LogOut()
    {
        // Signs out first, then reloads the scene so Start authenticates again.
        PlayGamesPlatform.Instance.SignOut();
        Restart();
    }
}
