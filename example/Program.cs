// Does Unity's part for the game scripts: builds the game scene in code as the editor would, then
// plays typed commands at 60 frames a second and prints a status line after each.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Every step of Play advances the engine by one sixtieth of a second before Time.timeScale is
    /// applied, so "wait 60" is one second of game time at normal speed.
    /// </summary>
    const float FrameTime = 1f / 60;
    /// <summary>
    /// Status looks up manager.GameState in this array, so entry i is the label printed for state
    /// value i.
    /// </summary>
    static readonly string[] stateNames = { "MENU", "PLAYING", "END", "PAUSE", "ChoicePAUSE" };

    /// <summary>
    /// Set by the Application.quitting handler below. Play stops feeding frames once it is true,
    /// and Main prints quit and exits.
    /// </summary>
    public static bool quit;
    public static GameObject bird, aim, sound, ui, burningEffect;

    /// <summary>
    /// The handler is added once per process. Start clears quit, but Engine.Reset leaves the
    /// quitting event alone, so the subscription survives every restart.
    /// </summary>
    static Program()
    {
        Application.quitting += () => quit = true;
    }

    /// <summary>A fresh start: scene 0, the first page that is kept across loads, then scene 1.</summary>
    public static void Start()
    {
        // Reset empties Engine.scenes, so the builders are registered after it and before any
        // Load.
        Engine.Reset();
        quit = false;
        Engine.scenes[0] = () => new GameObject("FirstPage").AddComponent<GameFirstPage>();
        Engine.scenes[1] = BuildScene;
        // The order matters: Load(0) wakes the first page, whose Awake marks it kept. Load(1) then
        // removes every unkept object before building the game, so the first page alone survives
        // into scene 1.
        Engine.Load(0);
        Engine.Load(1);
    }

    static GameObject Make(string name, string tag = "Untagged")
    {
        return new GameObject(name) { tag = tag };
    }

    static GameObject MakeText(string name)
    {
        GameObject text = Make(name);
        text.AddComponent<Text>();
        return text;
    }

    static GameObject MakeImage(string name, Sprite sprite)
    {
        GameObject image = Make(name);
        image.AddComponent<Image>().sprite = sprite;
        return image;
    }

    /// <summary>
    /// Sprites carrying only a name; Status and the tests tell which sprite is shown by reading
    /// that name.
    /// </summary>
    static Sprite[] Blank(params string[] names)
    {
        return names.Select(n => new Sprite { name = n }).ToArray();
    }

    /// <summary>
    /// A placed body with a circle collider of the default 0.5 radius. gravityScale starts at 0 so
    /// it hangs in place until the game scripts change it; the tests see the bird's scale become 1
    /// once play begins.
    /// </summary>
    static GameObject MakeBody(string name, string tag, float x)
    {
        GameObject body = Make(name, tag);
        body.transform.position = new Vector3(x, 0, 0);
        body.AddComponent<SpriteRenderer>().sprite = Blank(name)[0];
        body.AddComponent<Animator>();
        body.AddComponent<Rigidbody2D>().gravityScale = 0;
        body.AddComponent<Collider2D>();
        return body;
    }

    /// <summary>Scene 1, the game, with every inspector field wired.</summary>
    public static void BuildScene()
    {
        // The bird at x -7 and the target at x -4 start 3 units apart, beyond the reach of 1 that
        // their two 0.5 radii give, so no trigger fires on the first frame.
        bird = MakeBody("Bird", "Player", -7);
        aim = MakeBody("Aim", "Aim", -4);
        aim.AddComponent<Aim>();
        sound = Make("Sound", "Sound");
        // Started here so the music shows as on in the first status line.
        sound.AddComponent<AudioSource>().Play();
        burningEffect = Make("BurningEffect");
        burningEffect.AddComponent<Animator>();
        burningEffect.AddComponent<BurningEnd>();

        ui = Make("UI");
        Sprite[] buttonSprite = Blank("pause", "resume", "musicOff", "musicOn");
        BirdFly birdFly = bird.AddComponent<BirdFly>();
        birdFly.wingText = MakeText("WingText");
        birdFly.hpScrollbar = Make("HpBar").AddComponent<Scrollbar>();
        birdFly.buffSprite = Blank("boost", "slow");
        // Hidden and without a sprite; Status reads its sprite only while it is active.
        birdFly.buffImage = MakeImage("BuffImage", null);
        birdFly.buffImage.SetActive(false);
        birdFly.buffText = MakeText("BuffText");
        birdFly.loving = Make("Loving");
        birdFly.burning = Make("Burning");
        birdFly.burning.SetActive(false);

        GameMenu gameMenu = Make("Menu").AddComponent<GameMenu>();
        gameMenu.heightText = MakeText("HeightText");
        gameMenu.bestText = MakeText("BestText");

        GameManager manager = Make("GameManager").AddComponent<GameManager>();
        manager.aim = aim;
        manager.uiContent = ui;
        manager.stopButton = MakeImage("StopButton", buttonSprite[0]);
        manager.musicButton = MakeImage("MusicButton", buttonSprite[3]);
        manager.viewAdButton = Make("ViewAdButton");
        manager.restartButton = Make("RestartButton");
        manager.buttonSprite = buttonSprite;
        manager.scoreText = MakeText("ScoreText");
        manager.costWingNumText = MakeText("CostWingNumText");
        manager.speed = 2;
        manager.EscapeTime = 15;
    }

    /// <summary>One flame, as its prefab would be.</summary>
    public static GameObject AddFlame()
    {
        // Created between frames, the flame is woken and started by the next Engine.Frame, which
        // picks up every active behaviour not yet awoken or started.
        GameObject flame = Make("Flame", "Flame");
        flame.AddComponent<SpriteRenderer>();
        flame.AddComponent<Animator>();
        flame.AddComponent<Collider2D>();
        flame.AddComponent<Flame>();
        return flame;
    }

    /// <summary>One bubble, as its prefab would be.</summary>
    public static GameObject AddBubble()
    {
        // Same timing as AddFlame; gravityScale 0 keeps the engine's gravity from pulling the
        // bubble down.
        GameObject bubble = Make("Bubble");
        bubble.AddComponent<SpriteRenderer>();
        bubble.AddComponent<Animator>();
        bubble.AddComponent<Rigidbody2D>().gravityScale = 0;
        bubble.AddComponent<Collider2D>();
        bubble.AddComponent<BubbleFly>();
        return bubble;
    }

    /// <summary>Plays frames until they run out or the game quits; the mouse goes down on the first when pressed.</summary>
    public static void Play(int frames, bool pressed = false, float y = -1)
    {
        // A y below zero means mid-screen, which is 360 with the 720-pixel height. x stays 0, and
        // the position holds for every frame of the call.
        Input.mousePosition = new Vector3(0, y < 0 ? Screen.height / 2f : y, 0);
        // Stops early once quit is set, so no frames are played after an escape that quits.
        for (int i = 0; i < frames && !quit; i++)
        {
            // The press lands on the first frame only, while the button stays held for all of
            // them. So "hold 30" gives one down edge and 30 held frames; with pressed false, both
            // flags stay false.
            Input.mouseDown = pressed && i == 0;
            Input.mouseHeld = pressed;
            Engine.Frame(FrameTime);
        }
        // Released afterwards, so the next command starts with the button up.
        Input.mouseDown = Input.mouseHeld = false;
    }

    /// <summary>Carries out one typed command.</summary>
    public static void Run(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Reads the numeric word at index or falls back to otherwise; a non-numeric word makes
        // int.Parse throw.
        int Number(int index, int otherwise) { return words.Length > index ? int.Parse(words[index]) : otherwise; }
        // Outside scene 1 the manager commands below do nothing, because the null-conditional
        // calls skip them.
        GameManager manager = Engine.scene == 1 ? GameManager._intance : null;
        // An empty line gives null and an unknown word matches no case; either way nothing is
        // played.
        switch (words.FirstOrDefault())
        {
            case "click": Play(1, true); break;
            case "hold": Play(Number(1, 1), true, Number(2, -1)); break;
            case "wait": Play(Number(1, 1)); break;
            case "escape":
                // The key is down for the first frame only, then the rest of the count plays with
                // it up. "escape 3" is one frame with Escape and two without; a bare "escape"
                // plays just the one, since Play(0) does nothing.
                Input.keysDown.Add(KeyCode.Escape);
                Play(1);
                Input.keysDown.Clear();
                Play(Number(1, 1) - 1);
                break;
            case "pause": manager?.PauseGame(); break;
            case "music": manager?.MusicSwitch(); break;
            case "restart": manager?.ReStartGame(); break;
            case "restart2": manager?.ReStartGame2(); break;
            case "revive": manager?.ViewAds(); break;
            case "end": manager?.End(); break;
            case "flame": AddFlame(); break;
            case "bubble": AddBubble(); break;
        }
    }

    static string OnOff(bool on)
    {
        return on ? "on" : "off";
    }

    static string Body(GameObject body)
    {
        // Position and sprite alpha to two decimals, such as -7.00,0.00,a1.00 for the bird as
        // built.
        return string.Format("{0:f2},{1:f2},a{2:f2}", body.transform.position.x, body.transform.position.y, body.GetComponent<SpriteRenderer>().color.a);
    }

    static string TextOf(GameObject text)
    {
        return text.GetComponent<Text>().text;
    }

    /// <summary>One line of key=value pairs: what the player would see.</summary>
    public static string Status()
    {
        // Ad requests and the time scale are printed in every scene.
        string common = string.Format("ads={0} timescale={1}", Advertisement.requests, Time.timeScale);
        if (Engine.scene != 1)
        {
            // Any scene but 1, such as scene 2 after End; it has no registered builder and so
            // holds only kept objects.
            return string.Format("scene={0} {1}", Engine.scene, common);
        }
        GameManager manager = GameManager._intance;
        BirdFly birdFly = BirdFly._instance;
        // Either the sprite name and text, as in boost/9.98, or none while the buff image is
        // hidden.
        string buff = birdFly.buffImage.activeSelf
            ? birdFly.buffImage.GetComponent<Image>().sprite.name + "/" + TextOf(birdFly.buffText) : "none";
        // hidden while the menu panel is inactive; revive/ plus the cost text while the view-ad
        // button shows; restart otherwise.
        string menuShown = !GameMenu._instance.gameObject.activeSelf ? "hidden"
            : manager.viewAdButton.activeSelf ? "revive/" + TextOf(manager.costWingNumText) : "restart";
        // Twenty fields in one line. Scene 1's objects are read through the static singletons and
        // the fields set in BuildScene, so this needs BuildScene to have run.
        return string.Format("scene=1 state={0} click={1} score={2} hp={3:f3} wings=\"{4}\" speed={5} buff={6} hearts={7} burning={8} "
            + "bird={9} aim={10} flames={11} bubbles={12} effect={13} menu={14} height={15} best={16} ui={17} music={18} {19}",
            stateNames[manager.GameState], manager.clickNum, TextOf(manager.scoreText), birdFly.hpScrollbar.size, TextOf(birdFly.wingText),
            manager.speed, buff, OnOff(birdFly.loving.activeSelf), OnOff(birdFly.burning.activeSelf), Body(bird), Body(aim),
            Engine.objects.Count(o => o.GetComponent<Flame>() != null), Engine.objects.Count(o => o.GetComponent<BubbleFly>() != null),
            OnOff(Engine.objects.Contains(burningEffect)), menuShown, TextOf(GameMenu._instance.heightText), TextOf(GameMenu._instance.bestText),
            OnOff(ui.activeSelf), OnOff(sound.GetComponent<AudioSource>().isPlaying), common);
    }

    static void Main()
    {
        Start();
        string line;
        // Each line read runs one command and prints one status line; end of input ends the loop.
        while ((line = Console.ReadLine()) != null)
        {
            Run(line);
            // A quitting command prints quit in place of the status and ends at once.
            if (quit)
            {
                Console.WriteLine("quit");
                return;
            }
            Console.WriteLine(Status());
        }
    }
}
