using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Does the engine's part for the game: boots the first scene, registers a builder per scene, runs frames at
/// 60 per second and turns commands into input. Tests drive the game through the same calls.
/// </summary>
public sealed class GameHost
{
    public const float FrameTime = 1f / 60f;

    public GameHost(RuntimePlatform platform = RuntimePlatform.Android, int seed = 1, string prefsPath = null)
    {
        Engine.Reset();
        Application.platform = platform;
        UnityEngine.Random.InitState(seed);
        PlayerPrefs.path = prefsPath;
        Scenes.Register();
        Engine.Boot("Boot", Scenes.BuildBoot);
    }

    public AppState State
    {
        get { return AppStateManager.Instance.currentState; }
    }

    public void Frame()
    {
        Engine.Step(FrameTime);
    }

    public void Wait(float seconds)
    {
        int frames = Mathf.Max(1, Mathf.RoundToInt(seconds / FrameTime));
        for (int i = 0; i < frames; i++)
            Frame();
    }

    /// <summary>
    /// Clicks the first clickable button of that name; false when there is none.
    /// </summary>
    public bool Click(string name)
    {
        foreach (Button button in UnityEngine.Object.FindObjectsOfType<Button>())
        {
            if (button.name == name && Clickable(button))
            {
                button.OnPointerClick(new PointerEventData(null));
                Frame();
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// A pointer click on the active object of that name, sent to its click handlers.
    /// </summary>
    public bool Tap(string name)
    {
        GameObject go = GameObject.Find(name);
        if (go == null)
            return false;
        IPointerClickHandler[] handlers = go.GetComponents<IPointerClickHandler>();
        foreach (IPointerClickHandler handler in handlers)
        {
            if (!(handler is Behaviour b) || b.isActiveAndEnabled)
                handler.OnPointerClick(new PointerEventData(null));
        }
        Frame();
        return handlers.Length > 0;
    }

    /// <summary>
    /// Drags the object of that name by dx pixels over ten frames, then lets go.
    /// </summary>
    public bool Drag(string name, float dx)
    {
        GameObject go = GameObject.Find(name);
        if (go == null)
            return false;
        const int steps = 10;
        foreach (IBeginDragHandler h in go.GetComponents<IBeginDragHandler>())
            h.OnBeginDrag(new PointerEventData(null));
        for (int i = 0; i < steps; i++)
        {
            foreach (IDragHandler h in go.GetComponents<IDragHandler>())
                h.OnDrag(new PointerEventData(null) { delta = new Vector2(dx / steps, 0f) });
            Frame();
        }
        foreach (IEndDragHandler h in go.GetComponents<IEndDragHandler>())
            h.OnEndDrag(new PointerEventData(null));
        Frame();
        return true;
    }

    /// <summary>
    /// A one-finger swipe of 200 pixels: began, moved, ended in three frames.
    /// </summary>
    public void Swipe(InputController.SwipeDirection direction)
    {
        Vector2 start = new Vector2(540f, 960f);
        Vector2 move = direction == InputController.SwipeDirection.left ? Vector2.left
            : direction == InputController.SwipeDirection.right ? Vector2.right
            : direction == InputController.SwipeDirection.up ? Vector2.up : Vector2.down;
        Input.SetTouches(new Touch { phase = TouchPhase.Began, position = start });
        Frame();
        Input.SetTouches(new Touch { phase = TouchPhase.Moved, position = start + move * 200f, deltaPosition = move * 200f });
        Frame();
        Input.SetTouches(new Touch { phase = TouchPhase.Ended, position = start + move * 200f });
        Frame();
    }

    public void Key(KeyCode key)
    {
        Input.PressKey(key);
        Frame();
    }

    /// <summary>
    /// The app goes to the background for a frame and comes back.
    /// </summary>
    public void Background()
    {
        Engine.SendApplicationPause(true);
        Frame();
        Engine.SendApplicationPause(false);
        Frame();
    }

    /// <summary>
    /// Runs one command line: wait S, click NAME, tap NAME, drag NAME DX, swipe DIR, key KEY, background,
    /// screen, quit. Returns the screen, or what went wrong.
    /// </summary>
    public string Run(string line)
    {
        string[] words = line.Trim().Split(new[] { ' ' }, 2);
        string arg = words.Length > 1 ? words[1].Trim() : "";
        try
        {
            switch (words[0])
            {
                case "wait": Wait(float.Parse(arg, CultureInfo.InvariantCulture)); break;
                case "click": if (!Click(arg)) return "no clickable button " + arg + "\n" + Screen(); break;
                case "tap": if (!Tap(arg)) return "nothing to tap named " + arg + "\n" + Screen(); break;
                case "drag":
                    int space = arg.LastIndexOf(' ');
                    if (space < 0 || !Drag(arg.Substring(0, space), float.Parse(arg.Substring(space + 1), CultureInfo.InvariantCulture)))
                        return "nothing to drag: " + arg + "\n" + Screen();
                    break;
                case "swipe": Swipe((InputController.SwipeDirection)Enum.Parse(typeof(InputController.SwipeDirection), arg, true)); break;
                case "key": Key((KeyCode)Enum.Parse(typeof(KeyCode), arg, true)); break;
                case "background": Background(); break;
                case "screen": break;
                case "quit": Application.Quit(); break;
                default: return "unknown command " + words[0] + "\n";
            }
        }
        catch (Exception e) when (e is FormatException || e is ArgumentException || e is OverflowException)
        {
            return "bad command: " + line + " (" + e.Message + ")\n";
        }
        return Screen();
    }

    /// <summary>
    /// The app state, the loaded scenes, the runner's lane position and height, every visible text with its object's
    /// name, the visible images that show a named state sprite, and the clickable buttons (with the name of the
    /// sprite they show, when it has one).
    /// </summary>
    public string Screen()
    {
        StringBuilder sb = new StringBuilder();
        sb.Append("state: ").Append(State).Append("   time: ").Append(Time.time.ToString("0.00", CultureInfo.InvariantCulture)).Append('\n');
        List<string> scenes = new List<string>();
        for (int i = 0; i < UnityEngine.SceneManagement.SceneManager.sceneCount; i++)
            scenes.Add(UnityEngine.SceneManagement.SceneManager.GetSceneAt(i).name);
        sb.Append("scenes: ").Append(string.Join(", ", scenes)).Append('\n');
        foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>())
        {
            if (Visible(text) && text.text.Length > 0)
                sb.Append("  ").Append(text.name).Append(": ").Append(text.text.Replace("\n", " ")).Append('\n');
        }
        RunnerController runner = UnityEngine.Object.FindObjectOfType<RunnerController>();
        if (runner != null)
        {
            Vector3 p = runner.transform.position;
            sb.Append("runner: x ").Append(p.x.ToString("0.00", CultureInfo.InvariantCulture)).Append(", height ")
                .Append(p.y.ToString("0.00", CultureInfo.InvariantCulture)).Append('\n');
        }
        List<string> images = new List<string>();
        foreach (Image image in UnityEngine.Object.FindObjectsOfType<Image>())
        {
            if (Visible(image) && image.sprite != null && image.sprite.name.Length > 0 && image.GetComponent<Button>() == null)
                images.Add(image.name + "[" + image.sprite.name + "]");
        }
        sb.Append("images: ").Append(string.Join(", ", images)).Append('\n');
        List<string> buttons = new List<string>();
        foreach (Button button in UnityEngine.Object.FindObjectsOfType<Button>())
        {
            if (!Clickable(button))
                continue;
            Image image = button.image;
            string sprite = image != null && image.sprite != null ? image.sprite.name : "";
            buttons.Add(sprite.Length > 0 ? button.name + "[" + sprite + "]" : button.name);
        }
        sb.Append("buttons: ").Append(string.Join(", ", buttons)).Append('\n');
        return sb.ToString();
    }

    static bool Clickable(Button button)
    {
        if (!button.IsActive() || !button.IsInteractable())
            return false;
        for (Transform t = button.transform; t != null; t = t.parent)
        {
            CanvasGroup group = t.GetComponent<CanvasGroup>();
            if (group != null && group.enabled && !group.blocksRaycasts)
                return false;
        }
        return true;
    }

    static bool Visible(Graphic graphic)
    {
        if (!graphic.isActiveAndEnabled || graphic.color.a <= 0f)
            return false;
        for (Transform t = graphic.transform; t != null; t = t.parent)
        {
            CanvasGroup group = t.GetComponent<CanvasGroup>();
            if (group != null && group.enabled && group.alpha <= 0f)
                return false;
        }
        return true;
    }
}
