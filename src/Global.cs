/*
 * Holds the screen fader, music controller, leaderboard and audio flags in one global object,
 * reached through the static instance set in Awake. Awake also configures and activates Google
 * Play Games as the Social platform, so Start can sign in the local user. After a successful
 * sign-in, achievements are loaded and their count is logged. ReportAchievement sends full
 * progress for an achievement id and logs whether the report succeeded.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using Polenter.Serialization;

public class Global : MonoBehaviour {
	public static Global instance { get; private set; }
	public FadeInOut fader;
	[HideInInspector] public MusicController musicController;
	public bool MusicOn, SoundOn;
	public bool isShowingCredits, isFullScreenMoviePlayed;
	public Leaderboard leaderboard;	//leader board

	public const string achievement0 = "YOUR_ACHIEVEMENT_ID_0";
	public const string achievement1 = "YOUR_ACHIEVEMENT_ID_1";
	public const string achievement2 = "YOUR_ACHIEVEMENT_ID_2";
	public const string achievement3 = "YOUR_ACHIEVEMENT_ID_3";
	public const string achievement4 = "YOUR_ACHIEVEMENT_ID_4";
	public const string achievement5 = "YOUR_ACHIEVEMENT_ID_5";

	void Awake() {
		// Each Awake overwrites instance, so the most recently awakened copy wins;
		// GlobalInstantizer only creates one when none exists.
		instance = this;
        
		musicController = gameObject.GetComponent<MusicController>(); 
		leaderboard = gameObject.GetComponent<Leaderboard>();	// leader board

        //Google Play Games Services
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().RequestEmail().RequestServerAuthCode(true).RequestIdToken().Build();
        PlayGamesPlatform.InitializeInstance(config);

        PlayGamesPlatform.DebugLogEnabled = true;
        PlayGamesPlatform.Activate();

    }

    public static SharpSerializer CreateSharpSerializer() {
		// Returns a new serializer in binary mode rather than XML.
		return new SharpSerializer(true);
	}

	void Start () {
		Social.localUser.Authenticate(ProcessAuthentication);
	}

	void ProcessAuthentication(bool success) {
		if (success) {
			Debug.Log ("Authenticated, checking achievements");
			Social.LoadAchievements(ProcessLoadedAchievements);
		}
		else {
			Debug.Log("Failed to authenticate with Game Center.");
		}
	}

	void ProcessLoadedAchievements (IAchievement[] achievements) {
		if (achievements.Length == 0) {
			Debug.Log ("Error: no achievements found");
		}
		else {
			Debug.Log("Got " +achievements.Length +" achievements");
		}
	}
		
	public static void ReportAchievement(string  name) {
		// Progress of 100.0 marks the achievement as fully unlocked.
		Social.ReportProgress(name, 100.0, result =>{
			if (result) {
				Debug.Log ("Successfully reported achievement progress");
			}
			else {
				Debug.Log ("Failed to report achievement");
			}
		});
	}
}
