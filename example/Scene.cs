// Plays the engine's part: builds the scene's objects with the values a scene would give them, runs
// their frames and takes a player's taps and clicks.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public class Scene
{
    public GameController game;
    public UIManager ui;
    public AdManager ads;
    public Purchaser purchaser;
    private HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
    private List<GameObject> uiObjects = new List<GameObject>();

    public Scene(string androidId)
    {
        GameObject.scene.Clear();
        GameObject ball = new GameObject("ball");
        Transparenter trail = ball.AddComponent<Transparenter>();
        trail.link = ball.AddComponent<SpriteRenderer>();
        trail.decrease = 0.02f;
        GameObject controller = new GameObject("GameController");
        game = controller.AddComponent<GameController>();
        game.ball = ball;
        game.block = new GameObject("block");
        // A prefab is not in the scene; its copies are.
        GameObject.scene.Remove(game.block);
        game.cam = new GameObject("camera").AddComponent<Camera>();
        game.ball_ph = controller.AddComponent<BallPhysics>();
        game.ball_ph.a_y = -0.0027f;
        game.ball_ph.u_x_initial = -0.02f;
        game.ball_ph.u_y_initial = 0.05f;
        game.hit = new GameObject("hit").AddComponent<AudioSource>();
        game.fail = new GameObject("fail").AddComponent<AudioSource>();
        game.colors = Enumerable.Range(0, 28).Select(i => UIManager.HSL2RGB(i / 28f, 0.5f, 0.5f)).ToArray();

        ui = new GameObject("UIManager").AddComponent<UIManager>();
        Dictionary<string, int> lengths = new Dictionary<string, int> { { "actions", 4 }, { "levels", 12 }, { "tips", 3 }, { "numbers", 10 } };
        foreach (FieldInfo field in typeof(UIManager).GetFields(BindingFlags.Instance | BindingFlags.Public))
        {
            Type type = field.FieldType.IsArray ? field.FieldType.GetElementType() : field.FieldType;
            if (type != typeof(Button) && type != typeof(Image) && type != typeof(Text) && type != typeof(Sprite))
                continue;
            if (!field.FieldType.IsArray)
            {
                field.SetValue(ui, Make(type, field.Name));
                continue;
            }
            Array items = Array.CreateInstance(type, lengths[field.Name]);
            for (int i = 0; i < items.Length; i++)
                items.SetValue(Make(type, field.Name + "[" + i + "]"), i);
            field.SetValue(ui, items);
        }
        ui.tutorialColor = new Color(0.2f, 0.2f, 0.3f, 1);
        game.score_label = ui.score;

        ads = new GameObject("AdManager").AddComponent<AdManager>();
        ads.android_id = androidId;
        purchaser = new GameObject("Purchaser").AddComponent<Purchaser>();
    }

    /// <summary>
    /// A sprite is a blank placeholder with a name. Every other UI object is hidden until a page shows it.
    /// </summary>
    private object Make(Type type, string name)
    {
        if (type == typeof(Sprite))
            return new Sprite { name = name };
        GameObject item = new GameObject(name) { active = false };
        uiObjects.Add(item);
        if (type == typeof(Text))
            return item.AddComponent<Text>();
        Image image = item.AddComponent<Image>();
        return type == typeof(Button) ? item.AddComponent<Button>() : image;
    }

    /// <summary>
    /// Every live script gets Start once before its first Update, then Update, in the order made.
    /// Objects made during the frame join the next one; destroyed ones leave.
    /// </summary>
    public void Frame(bool tapped = false)
    {
        Input.tapped = tapped;
        List<MonoBehaviour> scripts = GameObject.scene.SelectMany(item => item.GetComponents<MonoBehaviour>()).ToList();
        foreach (MonoBehaviour script in scripts)
            if (started.Add(script))
                Call(script, "Start");
        foreach (MonoBehaviour script in scripts)
            if (GameObject.scene.Contains(script.gameObject))
                Call(script, "Update");
        Input.tapped = false;
    }

    /// <summary>
    /// As in the engine, an exception from a script is printed and the frame goes on.
    /// </summary>
    private static void Call(MonoBehaviour script, string message)
    {
        MethodInfo method = script.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        try
        {
            method?.Invoke(script, null);
        }
        catch (TargetInvocationException e)
        {
            Console.WriteLine(e.InnerException);
        }
    }

    public void Click(string name)
    {
        GameObject item = uiObjects.Find(o => o.name == name);
        Button button = item?.GetComponent<Button>();
        if (button == null || !item.active || !button.interactable)
        {
            Console.WriteLine("can't press " + name);
            return;
        }
        try
        {
            button.onClick.Invoke();
        }
        catch (Exception e)
        {
            Console.WriteLine(e);
        }
    }

    public string Status()
    {
        Vector3 ball = game.ball.transform.position;
        Color background = game.cam.backgroundColor;
        Vector3 camera = game.cam.transform.eulerAngles;
        int copies = GameObject.scene.Count(item => item.GetComponent<Transparenter>() != null) - 1;
        return string.Format(CultureInfo.InvariantCulture,
            "page {0} level {1} score {2} round {3} ball ({4:0.00}, {5:0.00}) platforms {6} copies {7} background ({8:0.00}, {9:0.00}, {10:0.00}) camera ({11:0.0}, {12:0.0}, {13:0.0}) shown: {14}",
            UIManager.MenuPage.active.GetType().Name, game.level_num, game.score, game.game ? "on" : "off", ball.x, ball.y,
            game.blocks.Count, copies, background.r, background.g, background.b, camera.x, camera.y, camera.z,
            string.Join(" ", uiObjects.Where(item => item.active).Select(Describe)));
    }

    /// <summary>
    /// The object's name, "(off)" when it is a button that can't be pressed, and the sprite or text it shows.
    /// </summary>
    private static string Describe(GameObject item)
    {
        Button button = item.GetComponent<Button>();
        Image image = item.GetComponent<Image>();
        Text text = item.GetComponent<Text>();
        string described = item.name;
        if (button != null && !button.interactable)
            described += "(off)";
        if (image != null && image.sprite != null)
            described += "=" + image.sprite.name;
        if (text != null && text.text != null)
            described += "=\"" + text.text + "\"";
        return described;
    }
}
