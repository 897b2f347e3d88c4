/*
 * Runs one round of play as a per-frame state machine over the integer GameState. In the menu
 * state, mouse clicks are counted: the first four send RefreshAction to the aim and the bird, and
 * the fifth switches to playing and sends getLife. While playing, the score rises on a frame
 * count. In the choice-pause state, the bird's health is emptied and bird and aim fade out, and
 * Record runs once, freezing them and opening the menu after two seconds. From that menu, ViewAds
 * leads to Revive and End leads to a camera fade and a load of scene 2, with state shared through
 * the static _intance, BirdFly._instance and GameMenu._instance handles.
 */
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;

public class GameManager : MonoBehaviour {

    /// <summary>
    /// Integer state codes compared against GameState; PauseGame saves the state in force into
    /// pauseState and restores it on resume.
    /// </summary>
    public static int GAMESTATE_MENU = 0;
    public static int GAMESTATE_PLAYING = 1;
    public static int GAMESTATE_END = 2;
    public static int GAMESTATE_PAUSE = 3;
    public static int GAMESTATE_ChoicePAUSE = 4;

    public int GameState = GAMESTATE_MENU;
    public int score = 0;
    public int recordScore = 0;
    /// <summary>
    /// Set in Awake, so each GameManager that wakes overwrites the handle that ViewAds and ShowMenu
    /// read.
    /// </summary>
    public static GameManager _intance;

    private GameObject bird;
    private Transform birdTransform;
    public GameObject aim;
    private float roleAlpha;
    public int clickNum;
    public GameObject uiContent;
    public bool isShowed;



    private bool isPaused = false;
    private bool isPlayButtonSound = true;
    private bool isFading = false;
    private GameObject sound;
    public string zoneId;

    public GameObject stopButton;
    public GameObject musicButton;
    public GameObject viewAdButton;
    public GameObject restartButton;
    public Sprite[] buttonSprite;

    public GameObject scoreText;
    public GameObject costWingNumText;
    /// <summary>
    /// Wing cost of a revive, checked against BirdFly wingCurrentNum in ShowMenu and ViewAds; each
    /// Revive adds 10, so the costs run 5, 15, 25.
    /// </summary>
    public int reduceWingNum = 5;
    /// <summary>
    /// 1 is set by ViewAds and 2 by End; Awake and Revive put it back to 0.
    /// </summary>
    public int choice = 0;
    public int speed;
    private int pauseState;


    public int EscapeNum;
    public float EscapeTime;

    /// <summary>
    /// Counts down by 0.01 per frame, not per second.
    /// </summary>
    private float addScoreIntervel = 1f;


    /// <summary>
    /// Both tagged objects must exist in the scene or the lookups below throw; the music sprite (3
    /// when audio plays, 2 when not) and isPlayButtonSound start out matching the audio, which
    /// MusicSwitch then toggles.
    /// </summary>
    void Awake()
    {
        _intance = this;
        clickNum = 0;
        bird = GameObject.FindGameObjectWithTag("Player");
        birdTransform = bird.transform;
        sound = GameObject.FindGameObjectWithTag("Sound");
        scoreText.GetComponent<Text>().text = string.Empty + score.ToString();

        roleAlpha = 1.0f;

        choice = 0;

        if (sound.GetComponent<AudioSource>().isPlaying)
        {
            musicButton.GetComponent<Image>().sprite = buttonSprite[3];
        }
        else
        {
            musicButton.GetComponent<Image>().sprite = buttonSprite[2];
            isPlayButtonSound = false;
        }
    }

    /// <summary>
    /// 连续按Escape两次退出
    /// </summary>
    void Update()
    {

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            EscapeNum += 1;
            // EscapeTime only counts down on the frames that Escape goes down, and the reset below
            // puts it back at 15 and clears the count.
            EscapeTime -= Time.deltaTime;
            if (EscapeNum == 2)
            {
                Application.Quit();
            }
        }

        if (EscapeTime <= 0)
        {
            EscapeTime = 15;
            EscapeNum = 0;
        }

        if (GameState == GAMESTATE_MENU && Input.GetMouseButtonDown(0))
        {
            // clickNum runs 1 to 4 on the first four clicks; the fifth click starts play without
            // incrementing, so clickNum stays at 4.
            if (clickNum < 4)
            {
                clickNum += 1;
                aim.SendMessage("RefreshAction");
                bird.SendMessage("RefreshAction");
            }
            else
            {
                GameState = GAMESTATE_PLAYING;
                aim.SendMessage("getLife");
                bird.SendMessage("getLife");
            }

        }

        if (GameState == GAMESTATE_PLAYING)
        {
            // About 100 playing frames per point (1 / 0.01), so at 60 fps roughly 0.6 s; paused
            // frames don't count because the state is then PAUSE.
            addScoreIntervel -= 0.01f;
            if (addScoreIntervel <= 0)
            {
                addScoreIntervel = 1f;
                score += 1;
            }
            scoreText.GetComponent<Text>().text = string.Empty + score.ToString();
        }


        if (GameState == GAMESTATE_ChoicePAUSE)
        {
            // Repeated every choice-pause frame, so the speed timers and health stay zeroed and
            // the health bar shows empty.
            BirdFly._instance.superSpeedTime = 0;
            BirdFly._instance.slowTime = 0;
            BirdFly._instance.hpCurrent = 0f;
            BirdFly._instance.hpScrollbar.size = BirdFly._instance.hpCurrent/BirdFly._instance.hpTotal;

            // Alpha falls 0.01 per frame, from 1 to about 0 in roughly 100 frames, and both
            // sprites are recoloured with it.
            if (roleAlpha > 0f)
            {
                roleAlpha -= 0.01f;
            }

            bird.GetComponent<SpriteRenderer>().color = new Color(256f, 256f, 256f, roleAlpha);
            aim.GetComponent<SpriteRenderer>().color = new Color(256f, 256f, 256f, roleAlpha);

            // isShowed limits Record to one run per choice-pause; Revive clears it for the next
            // one.
            if (!isShowed)
            {
                Record();
                isShowed = true;
            }
        }

        // isFading keeps the fade from being set up more than once; the fade's completion callback
        // loads scene 2.
        if (GameState == GAMESTATE_END && !isFading)
        {
            isFading = true;
            iTween.CameraFadeAdd();
            // iTween calls the named methods on this gameObject: AnimationStart hides uiContent
            // when the fade begins, and AnimationEnd loads the scene.
            Hashtable camHash = new Hashtable();
            camHash.Add("amount", 10);
            camHash.Add("time", 1f);
            camHash.Add("delay", 0.1f);
            camHash.Add("easeType", iTween.EaseType.easeInQuad);
            camHash.Add("loopType", "none");
            camHash.Add("onstart", "AnimationStart");
            camHash.Add("onstartparams", 5f);
            camHash.Add("onstarttarget", gameObject);
            camHash.Add("oncomplete", "AnimationEnd");
            camHash.Add("oncompleteparams", "end");
            camHash.Add("oncompletetarget", gameObject);
            camHash.Add("onupdate", "AnimationUpdate");
            camHash.Add("onupdatetarget", gameObject);
            camHash.Add("onupdateparams", true);
            iTween.CameraFadeTo(camHash);
            if (string.IsNullOrEmpty(zoneId))
            {
                zoneId = null;
            }

        }


    }



    public void AnimationStart()
    {
        uiContent.SetActive(false);
    }

    public void AnimationEnd()
    {
        SceneManager.LoadScene(2);
    }
    /// <summary>
    /// Saves the score as recordScore so Revive can restore it, then stops both bodies; Invoke uses
    /// scaled time, so ShowMenu does not fire while Time.timeScale is 0.
    /// </summary>
    public void Record()
    {
        GameMenu._instance.UpdateHeight(score);
        recordScore = score;
        bird.GetComponent<Rigidbody2D>().gravityScale = 0;
        bird.GetComponent<Rigidbody2D>().velocity = new Vector2(0, 0);
        aim.GetComponent<Rigidbody2D>().gravityScale = 0;
        aim.GetComponent<Rigidbody2D>().velocity = new Vector2(0, 0);
        Invoke("ShowMenu", 2f);
    }

    /// <summary>
    /// Example: with a cost of 5 and 3 wings only restart is offered; with 5 wings the revive
    /// button shows "X5" and restart is hidden.
    /// </summary>
    public void ShowMenu()
    {
        GameMenu._instance.gameObject.SetActive(true);
        if (_intance.reduceWingNum > BirdFly._instance.wingCurrentNum)
        {
            viewAdButton.SetActive(false);
            restartButton.SetActive(true);
        }
        else
        {
            viewAdButton.SetActive(true);
            costWingNumText.GetComponent<Text>().text = "X" + reduceWingNum;
            restartButton.SetActive(false);
        }
    }

    /// <summary>
    /// Does nothing in choice-pause; otherwise it shows an interstitial on both pause and resume
    /// and flips Time.timeScale between 0 and 1.
    /// </summary>
    public void PauseGame()
    {
        if (GameState == GAMESTATE_ChoicePAUSE)
        {
            return;
        }

        GameFirstPage._intance.ShowInterstitialAd();
        if (!isPaused)
        {
            stopButton.GetComponent<Image>().sprite = buttonSprite[1];
            isPaused = true;
            Time.timeScale = 0;
            pauseState = GameState;
            GameState = GAMESTATE_PAUSE;
        }
        else
        {
            stopButton.GetComponent<Image>().sprite = buttonSprite[0];
            isPaused = false;
            Time.timeScale = 1;
            GameState = pauseState;
        }
    }

    /// <summary>
    /// Sprite 2 marks muted and 3 playing; it pauses and resumes the same AudioSource found in
    /// Awake.
    /// </summary>
    public void MusicSwitch()
    {
        if (GameState == GAMESTATE_ChoicePAUSE)
        {
            return;
        }

        if (isPlayButtonSound)
        {
            musicButton.GetComponent<Image>().sprite = buttonSprite[2];
            isPlayButtonSound = false;
            sound.GetComponent<AudioSource>().Pause();
        }
        else
        {
            musicButton.GetComponent<Image>().sprite = buttonSprite[3];
            isPlayButtonSound = true;
            sound.GetComponent<AudioSource>().Play();
        }
    }

    /// <summary>
    /// Time.timeScale carries over into the next scene in Unity, so it is set back to 1 before
    /// scene 1 reloads.
    /// </summary>
    public void ReStartGame()
    {
        if (GameState == GAMESTATE_ChoicePAUSE)
        {
            return;
        }

        GameFirstPage._intance.ShowInterstitialAd();
        Time.timeScale = 1;
        SceneManager.LoadScene(1);

    }

    /// <summary>
    /// Has no choice-pause check and leaves Time.timeScale unchanged, so it still works from the
    /// choice-pause menu.
    /// </summary>
    public void ReStartGame2()
    {
        GameFirstPage._intance.ShowInterstitialAd();
        SceneManager.LoadScene(1);
    }

    /// <summary>
    /// Uses the same wing check as ShowMenu; this method takes no wings itself.
    /// </summary>
    public void ViewAds()
    {
        if (_intance.reduceWingNum > BirdFly._instance.wingCurrentNum)
        {
            return;
        }

        choice = 1;
        GameMenu._instance.gameObject.SetActive(false);
        Revive();

    }

    /// <summary>
    /// Update sees END on its next frame and starts the camera fade.
    /// </summary>
    public void End()
    {
        choice = 2;
        GameState = GAMESTATE_END;
    }

    /// <summary>
    /// Health returns to three quarters, e.g. hpTotal 100 gives 75 and a bar size of 0.75. Because
    /// clickNum is still 4, the next menu click resumes play at once.
    /// </summary>
    public void Revive()
    {
        bird.GetComponent<SpriteRenderer>().color = new Color(256f, 256f, 256f, 1f);
        aim.GetComponent<SpriteRenderer>().color = new Color(256f, 256f, 256f, 1f);
        roleAlpha = 1.0f;
        birdTransform.position = new Vector3(-7, 0, 0);
        aim.transform.position = new Vector3(-4, 0, 0);
        score = recordScore;
        BirdFly._instance.hpCurrent = BirdFly._instance.hpTotal * 0.75f;
        BirdFly._instance.hpScrollbar.size = BirdFly._instance.hpCurrent / BirdFly._instance.hpTotal;
        GameState = GAMESTATE_MENU;
        choice = 0;
        isShowed = false;
        bird.SendMessage("ReduceSunShine");
        reduceWingNum += 10;
    }
}
