using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// A short offline session played the way a player plays it: buttons clicked and a legionnaire dragged, as Unity's
// EventSystem delivers them, and frames run as Unity's player runs them. Every message shown on the game's main
// text line is kept in Messages (and passed to OnMessage) as it appears.
public static class Session
{
    public static readonly List<string> Messages = new List<string>();
    public static Action<string> OnMessage;
    static string shown;

    // Installs the scenes, loads scene 0 (splash screen) and runs frames until the start menu is up
    public static void Start()
    {
        Messages.Clear();
        shown = null;
        Scenes.Install();
        SceneManager.LoadScene(0);
        RunUntil(() => SceneManager.GetActiveScene().name == Scenes.Start && GameObject.Find("LoginMenu") != null, 10f);
        Frames(0.1f);
    }

    // Start menu: Play Offline (no GameSparks service is set)
    public static void PlayOffline() => Click("PlayOfflineButton");

    // Start menu: Play, Single Player; the game scene loads; then the team chooser, the free Human team and Start
    public static void StartSinglePlayerHuman()
    {
        Click("PlayButton");
        Click("SinglePlayerButton");
        RunUntil(() => SceneManager.GetActiveScene().name == Scenes.Game && GameObject.Find("ChooseTeamButton") != null, 10f);
        Frames(0.1f);
        Click("ChooseTeamButton");
        Click("HumanButton");
        Click("StartGameButton");
        Frames(0.5f);
    }

    // Drags the legionnaire of a tier from the build panel onto the first free slot of the build grid, delivering
    // the drag events as the EventSystem does (only to an icon that takes raycasts); returns the legionnaire placed, or null
    public static GameObject PlaceLegionnaire(int tier = 0)
    {
        DragHandler item = GameObject.FindWithTag("buildOverlay").transform.Find("Panel/Icons/" + tier).GetChild(0).GetComponent<DragHandler>();
        if (!item.GetComponent<Image>().raycastTarget) return null;
        Slot slot = null;
        foreach (Transform s in GameObject.FindWithTag("buildGrid").transform.GetChild(0))
            if (s.GetComponent<Slot>().Item == null) { slot = s.GetComponent<Slot>(); break; }
        if (slot == null) return null;
        var pointer = new PointerEventData();
        Input.MoveMouse(item.transform.position);
        Deliver(() => item.OnBeginDrag(pointer));
        Frame();
        Input.MoveMouse(new Vector3(Screen.width / 2f, Screen.height / 2f, 0f));
        pointer.pointerEnter = slot.gameObject;
        Deliver(() => slot.OnPointerEnter(pointer));
        Deliver(() => item.OnDrag(pointer));
        Frame();
        Deliver(() => item.OnEndDrag(pointer));
        Frame();
        return slot.Item;
    }

    // Runs the waves until the given number has been fought and the next build phase has begun, or the king falls
    public static void FightWaves(int waves, float maxSeconds = 600f)
    {
        GameFlowScript flow = Flow;
        RunUntil(() => KingFallen || (flow.WaveNumber >= waves && !flow.waveActive), maxSeconds);
        Frames(1f);
    }

    // The game's own components (null outside the game scene)
    public static GameFlowScript Flow => GameObject.Find("GameFlow")?.GetComponent<GameFlowScript>();
    public static ResourceHandler Bank => GameObject.Find("ResourcePanel")?.GetComponent<ResourceHandler>();
    public static BaseBehaviour King => GameObject.Find("King")?.GetComponent<BaseBehaviour>();
    public static bool KingFallen => GameObject.Find("GameOverSinglePlayer") != null || King == null || King.Hitpoint <= 0;

    // The last line of the session: read from the game's own components
    public static string Summary()
    {
        if (Flow == null || Bank == null) return "No game running (scene " + SceneManager.GetActiveScene().name + ")";
        return "Wave " + Flow.WaveNumber + ", gold " + Bank.Gold + ", ore " + Bank.Wood + ", kills " + Flow.EnemiesKilled
            + (KingFallen ? " (the king has fallen)" : "");
    }

    // Clicks a button (active in the hierarchy, interactable) as the EventSystem does, then runs a frame
    public static void Click(string name)
    {
        GameObject go = GameObject.Find(name);
        if (go == null) throw new InvalidOperationException("No active button " + name);
        if (!go.GetComponent<Button>().interactable) throw new InvalidOperationException("Button " + name + " is not interactable");
        PointerClick(go);
    }

    // Delivers a pointer click to the click handler of a UI object (a button, a build panel or send icon), then runs a frame
    public static void PointerClick(GameObject target)
    {
        IPointerClickHandler handler = target.GetComponent<IPointerClickHandler>();
        Deliver(() => handler.OnPointerClick(new PointerEventData()));
        Frame();
    }

    // Presses and releases the mouse where the main camera sees a world position (a unit, the king), then runs frames
    public static void ClickAt(Vector3 world)
    {
        Input.MoveMouse(ScreenPoint(world));
        Input.PressMouse(0);
        Frame();
        Input.ReleaseMouse(0);
        Frame();
    }

    // The screen point where the main camera (the stand-in's pinhole camera, 60 degrees high) sees a world position
    public static Vector3 ScreenPoint(Vector3 world)
    {
        Transform cam = Camera.main.transform;
        Vector3 f = cam.forward, u = cam.up, p = cam.position;
        Vector3 r = new Vector3(u.y * f.z - u.z * f.y, u.z * f.x - u.x * f.z, u.x * f.y - u.y * f.x);
        Vector3 d = new Vector3(world.x - p.x, world.y - p.y, world.z - p.z);
        float x = d.x * r.x + d.y * r.y + d.z * r.z, y = d.x * u.x + d.y * u.y + d.z * u.z, z = d.x * f.x + d.y * f.y + d.z * f.z;
        float t = (float)Math.Tan(Math.PI / 6), aspect = (float)Screen.width / Screen.height;
        return new Vector3((x / z / (t * aspect) + 1) * Screen.width / 2f, (y / z / t + 1) * Screen.height / 2f, 0f);
    }

    // Calls an event handler as the EventSystem does: an exception is logged (and kept with the engine's) and play goes on
    public static void Deliver(Action handler)
    {
        try { handler(); }
        catch (Exception e)
        {
            Console.WriteLine(e);
            EngineLoop.Exceptions.Add(e);
        }
    }

    public static void Frame()
    {
        EngineLoop.Frame();
        Poll();
    }

    public static void Frames(float seconds)
    {
        for (int i = 0; i < (int)Math.Round(seconds / EngineLoop.StepSeconds); i++) Frame();
    }

    // Runs frames until done (checked each frame) or the time is up; true if done
    public static bool RunUntil(Func<bool> done, float maxSeconds)
    {
        for (int i = 0; i < maxSeconds / EngineLoop.StepSeconds; i++)
        {
            if (done()) return true;
            Frame();
        }
        return done();
    }

    // Reads the game's main text line (TextAnimation) and records it when it changes
    static void Poll()
    {
        GameObject holder = GameObject.FindWithTag("TextAnimation");
        Transform main = holder == null ? null : holder.transform.Find("MainText");
        if (main == null) return;
        string text = main.GetComponent<Text>().text;
        if (text == shown) return;
        shown = text;
        if (string.IsNullOrEmpty(text)) return;
        Messages.Add(text);
        OnMessage?.Invoke(text);
    }
}
