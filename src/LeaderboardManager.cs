/*
 * Posts scores to, and reads scores from, one web endpoint through a single shared instance that
 * survives scene loads. Start keeps the first instance in Instance and destroys any later copy, so
 * Instance is null until the first Start runs. SendScore copies the nick, score and time into
 * properties, and a coroutine builds a JSON body from them by hand. GetBestScores clears Scores,
 * and a coroutine fills it from the reply, so a null Scores means the fetch has not finished or
 * has failed.
 */
using UnityEngine;
using System.Collections;

public class LeaderboardManager : MonoBehaviour
{
    public static LeaderboardManager Instance;

    [SerializeField]
    private string leaderboardURL = "http://leaderboard.example/highscores";

    public ScoreItem[] Scores { get; private set; }
    public string Nick { get; private set; }
    public string DeviceHash { get; private set; }
    public int Score { get; private set; }
    public int Time { get; private set; }

    [System.Serializable]
    public class ScoreItemsCollection
    {
        public ScoreItem[] scoreItems;
    }

    [System.Serializable]
    public class ScoreItem
    {
        public string nick;
        public string deviceHash;
        public string country = "Unknown";
        public int score;
        public int time;
    }

    void Start()
    {
        if (Instance != null)
        {
            Destroy(this.gameObject);
            return;
        }

        DeviceHash = SystemInfo.deviceUniqueIdentifier;
        Instance = this;
        DontDestroyOnLoad(this.gameObject);
    }

    public void SendScore(int score, int time)
    {
        Debug.Log("Saving score");
        Nick = GameController.userNick;
        Score = score;
        Time = time;
        StartCoroutine(SendScoreCoroutine());
    }

    public void GetBestScores()
    {
        Scores = null;
        StartCoroutine(GetBestScoresCoroutine());
    }

    private static string EscapeJson(string value)
    {
        if (value == null)
        {
            return null;
        }
        // Backslashes are escaped before quotes so that the backslash added in front of a quote is
        // not doubled; a"b becomes a\"b. Other characters pass through unchanged.
        return value.Replace("\\", "\\\\").Replace("\"", "\\\"");
    }

    IEnumerator SendScoreCoroutine()
    {
        // Create data to POST
        string data = string.Format(@"{{""nick"":""{0}"",""score"":""{1}"",""deviceHash"":""{2}"",""time"":""{3}""}}", 
            EscapeJson(Nick), Score, EscapeJson(DeviceHash), Time);
        // Encode it
        byte[] postData = System.Text.Encoding.UTF8.GetBytes(data);

        // Post it
        using WWW www = new WWW(leaderboardURL, postData);
        // The reply is not read, and the coroutine ends once the request completes.
        yield return www;
    }

    IEnumerator GetBestScoresCoroutine()
    {
        // Get data from the server
        using WWW www = new WWW(leaderboardURL);
        yield return www;

        // After a request error or a body that cannot be parsed, Scores stays null, as
        // GetBestScores left it.
        if (www.error == null)
        {
            try
            {
                // It doesn't return a json array but a json object so I can pass it to the JSONUtility
                ScoreItemsCollection scoresCollection = JsonUtility.FromJson<ScoreItemsCollection>(www.text);

                Scores = scoresCollection.scoreItems;
            }
            catch (System.Exception)
            {
                Debug.LogWarning("Couldn't read scores...");
            }
        }
    }
}
