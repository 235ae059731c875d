/*
 * Runs the game's full-screen windows through one black fade overlay and keeps a history of opened
 * windows. ShowWindow, HideWindow and the two Return methods first set activeWindow and oldWindow,
 * then start FadeImageInOut. That coroutine fades the overlay in, hides oldWindow, runs the window
 * action it was given and fades back out. Showing a window while another is active pushes the
 * active one on a stack, which ReturnToOldWindow and ReturnToOptionWindow pop from. Update maps
 * the Menu button onto these calls by the active window's GameObject name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameWindowsController : MonoBehaviour
{
    /// <summary>
    /// Seconds for each half of a fade. Every frame alpha moves by Time.deltaTime divided by this,
    /// so 0.5 at 60 frames a second takes about 30 frames each way.
    /// </summary>
    public float fadeTimeInSeconds;

    public Image fadeImage;

    // GameWindows List
    public GameWindow teleportWindow;
    public GameWindow characterWindow;
    public GameWindow bestiaryWindow;
    public GameWindow alchemyWindow;
    public GameWindow mapWindow;
    public GameWindow optionWindow;
    public GameWindow shopWindow;
    public GameWindow smsWindow;
    public GameWindow pauseWindow;

    //Cards
    public GameWindow knightCardWindow;
    public GameWindow queenCardWindow;

    /// <summary>
    /// The window shown now, or null when none; oldWindow is the one FadeImageInOut hides at the
    /// midpoint of the fade.
    /// </summary>
    private GameWindow activeWindow;
    private GameWindow oldWindow;
    private CharacterStatsInformationDisplayer characterStatsInformationDisplayer;
    private bool isFading;
    /// <summary>
    /// Windows that were active when another was shown over them, newest on top.
    /// </summary>
    private Stack<GameWindow> gameWindowsOpenedList;

    private void Awake()
    {
        characterStatsInformationDisplayer = GetComponent<CharacterStatsInformationDisplayer>();
        if (gameWindowsOpenedList == null)
        {
            gameWindowsOpenedList = new Stack<GameWindow>();
        }
    }

    void Start()
    {
        Invoke("CheckUnlockedCards", 1);
    }

    private void CheckUnlockedCards()
    {
        // A card shows only when its key exists and is 0, and is then set to 1, so each card
        // appears once; a missing key never shows it. One card a check, as one fade runs at a
        // time: the queen card waits for the next scene start.
        if (PlayerPrefs.HasKey("sawKnightCard") && PlayerPrefs.GetInt("sawKnightCard") == 0)
        {
            ShowWindow(knightCardWindow);
            PlayerPrefs.SetInt("sawKnightCard", 1);
        }
        else if (PlayerPrefs.HasKey("sawQueenCard") && PlayerPrefs.GetInt("sawQueenCard") == 0)
        {
            ShowWindow(queenCardWindow);
            PlayerPrefs.SetInt("sawQueenCard", 1);
        }
    }

    /// <summary>
    /// The option window opens and closes at once, with no fade and no stack push.
    /// </summary>
    public void ShowOptionWindow()
    {
        optionWindow.ShowWindow();
        activeWindow = optionWindow;
    }

    public void HideOptionWindow()
    {
        optionWindow.HideWindow();
        activeWindow = null;
    }

    public void HidePauseWindow()
    {
        HideWindow(pauseWindow);
        activeWindow = null;
    }

    public void ShowWindow(GameWindow gameWindow)
    {
        // Looked up again while still null, so a call that arrives before Awake has run still
        // finds the component.
        if (characterStatsInformationDisplayer == null)
        {
            characterStatsInformationDisplayer = GetComponent<CharacterStatsInformationDisplayer>();
        }

        characterStatsInformationDisplayer.UpdateTexts();
        // The previous window is both pushed for a later return and hidden during this fade. For
        // example, showing the shop over the option window pushes the option window and hides it.
        oldWindow = activeWindow;
        activeWindow = gameWindow;
        if (oldWindow != null)
        {
            gameWindowsOpenedList.Push(oldWindow);
        }
        StartCoroutine(FadeImageInOut(() => { gameWindow.ShowWindow(); }));
    }

    public void HideWindow(GameWindow gameWindow)
    {
        oldWindow = activeWindow;
        activeWindow = null;
        StartCoroutine(FadeImageInOut(() => { gameWindow.HideWindow(); }));
    }

    public void ReturnToOldWindow()
    {
        // With history, the newest stacked window becomes active again and the current one is
        // hidden in the fade; with an empty stack, an active window is just closed.
        if (gameWindowsOpenedList.Count > 0)
        {
            oldWindow = activeWindow;
            activeWindow = gameWindowsOpenedList.Pop();
            StartCoroutine(FadeImageInOut(() => { activeWindow.ShowWindow(); }));
        } else if (activeWindow != null)
        {
            HideWindow(activeWindow);
        }

    }

    public void ReturnToOptionWindow()
    {
        oldWindow = activeWindow;

        // Pops until the option window is reached, discarding any windows stacked above it;
        // oldWindow keeps the window shown now, so the fade hides it.
        while (activeWindow != optionWindow)
        {
            activeWindow = gameWindowsOpenedList.Pop();
        }

        StartCoroutine(FadeImageInOut(() => { activeWindow.ShowWindow(); }));
    }

    private IEnumerator FadeImageInOut(Action windowAction)
    {
        // While a fade runs, a new call does nothing, so its window action is skipped; Update also
        // ignores Menu during fades.
        if (!isFading)
        {
            isFading = true;

            yield return FadeIn();

            // The swap happens while the overlay is fully opaque, so the change stays hidden
            // behind black.
            if (oldWindow != null)
            {
                oldWindow.HideWindow();
            }
            windowAction();

            yield return FadeOut();

            isFading = false;
        }
    }

    private IEnumerator FadeIn()
    {
        // The overlay catches clicks for the whole fade and releases them only after alpha is back
        // to 0.
        fadeImage.raycastTarget = true;
        while (fadeImage.color.a < 1)
        {
            fadeImage.color = new Color(0, 0, 0, fadeImage.color.a + Time.deltaTime / fadeTimeInSeconds);
            yield return null;
        }
    }

    private IEnumerator FadeOut()
    {
        while (fadeImage.color.a > 0)
        {
            fadeImage.color = new Color(0, 0, 0, fadeImage.color.a - Time.deltaTime / fadeTimeInSeconds);
            yield return null;
        }
        fadeImage.raycastTarget = false;
    }

    public bool IsWindowActive(GameWindow gameWindow)
    {
        return activeWindow == gameWindow;
    }

    void Update()
    {
        if (Input.GetButtonDown("Menu") && !isFading)
        {
            if (activeWindow != null)
            {
                // Branches are chosen by GameObject name, so renaming a window in the scene
                // changes what Menu does; any window with another name ignores Menu.
                if (activeWindow.gameObject.name == "CharacterWindow" ||
                    activeWindow.gameObject.name == "BestiaryWindow" ||
                    activeWindow.gameObject.name == "AlchemyWindow" ||
                    activeWindow.gameObject.name == "MapWindow" ||
                    activeWindow.gameObject.name == "TeleportWindow")
                {
                    ReturnToOptionWindow();
                }
                else if (activeWindow.gameObject.name == "ShopWindow")
                {
                    ReturnToOldWindow();
                }
                else if (activeWindow.gameObject.name == "OptionWindow")
                {
                    HideOptionWindow();
                }
            }
            else
            {
                // With no window active, Menu opens the option window.
                ShowOptionWindow();
            }
        }
    }

    public void GoToDrasaViaSite()
    {
        Application.OpenURL("http://games-studio.example");
    }
}
