/*
 * Plays story cutscenes once each: an intro movie on level 0, illustrated scrolling-text scenes
 * when levels 4, 8 and 12 are loaded, and two more when particular monsters are met. Each scene
 * sets its played flag in cutSceneData before it shows, and GameController copies those flags into
 * and out of the saved PlayerState through GetCutsceneStates and RestoreCutsceneStates. A text
 * scene swaps in the sprites and description for one index, shows the window, then tweens the text
 * upward. When the tween ends, iTween calls a method of this object by name, which either hides
 * the window or returns to the main menu for the credits.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CutsceneController : MonoBehaviour
{
    /// <summary>
    /// Scroll speed in units per second; the tween's duration is the scroll distance divided by
    /// this value.
    /// </summary>
    public float textSpeed;
    public float cutsceneStartDelay;

    public Image cutsceneImage;
    public Image cutsceneImageFrontHalf;
    public RectTransform TextRectTransform;
    public string cutsceneMovieName;
    public TextAsset cutsceneTextAsset;
    public Sprite[] cutsceneSprites;
    public Sprite[] cutsceneFrontHalfSprites;

    public GameWindowsController gameWindowsController;
    public GameController gameController;

    private SceneDiscriptionsData sceneDiscriptionsData;
    private GameWindow cutSceneWindow;

    //STATES
    private PlayerState.CutSceneData cutSceneData;
    /// <summary>
    /// Captured in Start and put back by HideCutscene, so every scene scrolls from the same place.
    /// </summary>
    private Vector3 textStartPosition;

    public void Awake()
    {
        if (cutSceneData == null)
        {
            cutSceneData = new PlayerState.CutSceneData();
        }
        cutSceneWindow = gameObject.GetComponent<GameWindow>();
        // Descriptions are parsed once here and read by the same index as the two sprite arrays, 0
        // to 4.
        sceneDiscriptionsData = SceneDiscriptionsData.Deserialize(cutsceneTextAsset.text);
    }

    public void Start()
    {
        textStartPosition = TextRectTransform.localPosition;
    }

    public IEnumerator PlayCutsceneMovie()
    {
        if (cutsceneMovieName != string.Empty)
        {
            Global.instance.isFullScreenMoviePlayed = true;
            Debug.Log(Global.instance.isFullScreenMoviePlayed);

            yield return StartCoroutine(playVideo());

            yield return new WaitForSeconds(0.1f);

            Global.instance.isFullScreenMoviePlayed = false;
            Debug.Log(Global.instance.isFullScreenMoviePlayed);
            Debug.Log("VIDEO ENDED");
        }
        yield return null;
    }

    IEnumerator playVideo()
    {
        Handheld.PlayFullScreenMovie(cutsceneMovieName, Color.black, FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.AspectFill);
        yield return null;
    }

    public void PlayCutsceneByLevel(int levelToLoad)
    {
        // Each branch checks its own flag, so a scene shows at most once while the flags are kept;
        // the flag is set before the window opens.
        if (levelToLoad == 0 && cutSceneData.IntroScenePlayed == false)
        {
            StartCoroutine(PlayCutsceneMovie());
            cutSceneData.IntroScenePlayed = true;
        }
        else if (levelToLoad == 4 && cutSceneData.Scene1Played == false)
        {
            cutSceneData.Scene1Played = true;
            SetCutsceneElements(0);
            ShowWindowAndStartText(false);
        }
        else if (levelToLoad == 8 && cutSceneData.Scene2Played == false)
        {
            cutSceneData.Scene2Played = true;
            SetCutsceneElements(1);
            ShowWindowAndStartText(false);
        }
        else if (levelToLoad == 12 && cutSceneData.Scene3Played == false)
        {
            cutSceneData.Scene3Played = true;
            SetCutsceneElements(2);
            ShowWindowAndStartText(false);
        }
    }

    /// <summary>
    /// indexValue must be valid in cutsceneSprites, cutsceneFrontHalfSprites and the Description
    /// list; the level scenes use 0 to 2 and the monster scenes use 3 and 4.
    /// </summary>
    private void SetCutsceneElements(int indexValue)
    {
        cutsceneImage.sprite = cutsceneSprites[indexValue];
        cutsceneImageFrontHalf.sprite = cutsceneFrontHalfSprites[indexValue];
        TextRectTransform.GetComponent<Text>().text = sceneDiscriptionsData.Description[indexValue];
    }

    private void ShowWindowAndStartText(bool showFadeIn = false, string OnCompleteMethodName = "HideCutscene")
    {
       
        // The scroll coroutine starts first but waits cutsceneStartDelay before moving, so the
        // window is already showing when the text starts to move.
        StartCoroutine(StartMovingText(OnCompleteMethodName));
        if (!showFadeIn)
        {
            cutSceneWindow.ShowWindow();
        }
        else
        {
            gameWindowsController.ShowWindow(cutSceneWindow);
        }
    }

    private IEnumerator StartMovingText(string OnCompleteMethodName)
    {
        yield return new WaitForSeconds(cutsceneStartDelay);
        // The distance is the text height plus its parent's height, both scaled by this object's
        // parent X scale. For example, heights 600 and 400 at scale 1 give 1000 units, and at
        // textSpeed 200 the tween lasts 5 seconds.
        float moveByValue = TextRectTransform.rect.height * transform.parent.localScale.x + (TextRectTransform.parent.gameObject.GetComponent<RectTransform>().rect.height * transform.parent.localScale.x);
        float timeToMove = moveByValue / textSpeed;
        // oncomplete is a method name resolved on this gameObject, so HideCutscene and
        // MoveToMainMenuCredits must keep their names.
        iTween.MoveBy(TextRectTransform.gameObject, iTween.Hash("y", moveByValue, "time", timeToMove, "easetype", iTween.EaseType.linear, "oncomplete", OnCompleteMethodName, "oncompletetarget", this.gameObject));
    }

    void HideCutscene()
    {
        Debug.Log("Complete");
        gameWindowsController.HideWindow(cutSceneWindow);
        TextRectTransform.localPosition = textStartPosition;
    }

    void MoveToMainMenuCredits()
    {
        Debug.Log("Complete");
        Global.instance.isShowingCredits = true;
        gameController.BackToMainMenu();
    }

    /// <summary>
    /// Cuts a scroll short by zeroing the duration of each iTween on the text object and calling
    /// its Update at once through SendMessage, rather than waiting out the remaining time.
    /// </summary>
    public void StopCutscene()
    {
        iTween[] tweens = TextRectTransform.gameObject.GetComponents<iTween>();
        foreach (iTween tween in tweens)
        {
            tween.time = 0.0f;
            tween.SendMessage("Update");
        }
    }

    /// <summary>
    /// Copies all six played flags into the given state, creating either data object if it is null,
    /// and returns the same PlayerState instance.
    /// </summary>
    public PlayerState GetCutsceneStates(PlayerState playerState)
    {
        if (playerState.cutSceneData == null)
        {
            playerState.cutSceneData = new PlayerState.CutSceneData();
        }

        if (cutSceneData == null)
        {
            cutSceneData = new PlayerState.CutSceneData();
        }

        playerState.cutSceneData.IntroScenePlayed = cutSceneData.IntroScenePlayed;
        playerState.cutSceneData.Scene1Played = cutSceneData.Scene1Played;
        playerState.cutSceneData.Scene2Played = cutSceneData.Scene2Played;
        playerState.cutSceneData.Scene3Played = cutSceneData.Scene3Played;
        playerState.cutSceneData.Scene4Played = cutSceneData.Scene4Played;
        playerState.cutSceneData.Scene5Played = cutSceneData.Scene5Played;
        return playerState;
    }

    public void RestoreCutsceneStates(PlayerState playerState)
    {
        // A state without cutscene data leaves the current flags as they are.
        if (playerState.cutSceneData == null)
        {
            return;
        }
        cutSceneData.IntroScenePlayed = playerState.cutSceneData.IntroScenePlayed;
        cutSceneData.Scene1Played = playerState.cutSceneData.Scene1Played;
        cutSceneData.Scene2Played = playerState.cutSceneData.Scene2Played;
        cutSceneData.Scene3Played = playerState.cutSceneData.Scene3Played;
        cutSceneData.Scene4Played = playerState.cutSceneData.Scene4Played;
        cutSceneData.Scene5Played = playerState.cutSceneData.Scene5Played;
    }
    /// <summary>
    /// The monster scenes open through gameWindowsController; the Vampires Lady scene ends by going
    /// to the main menu with the credits instead of hiding the window.
    /// </summary>
    public void PlayCutsceneByMonsterName(string monsterName)
    {

        if (monsterName == "Battle Mage" && cutSceneData.Scene4Played == false)
        {
            cutSceneData.Scene4Played = true;
            SetCutsceneElements(3);
            ShowWindowAndStartText(true);
        }
        else if (monsterName == "Vampires Lady" && cutSceneData.Scene5Played == false)
        {
            cutSceneData.Scene5Played = true;
            SetCutsceneElements(4);
            ShowWindowAndStartText(true, "MoveToMainMenuCredits");
        }
    }

    /// <summary>
    /// Clears only the final scene's flag, so that scene can play again while the other five flags
    /// keep their values.
    /// </summary>
    public void ResetCutsceneData()
    {
        cutSceneData.Scene5Played = false;
    }
}
