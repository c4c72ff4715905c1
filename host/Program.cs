// The example that plays the Unity player's part, and no more: it builds what the game's scene would
// hold (Main, and MainUi with its panels), steps the frames at GameConfig.frameRate and takes typed
// commands from standard input, one a line:
//   wait S | press NAME | click NAME | drag NAME DX | enddrag NAME | show | quit
// `show` prints the screen as text: every active UI object under MainUi, then the hero's line.
using System;
using System.Globalization;
using System.Reflection;
using DG.Tweening;
using Eldara.Service.Core;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Program
{
    static GameObject uiRoot;

    public static int Main(string[] args)
    {
        BuildScene();
        float step = 1f / GameConfig.Instance.frameRate;
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            switch (words[0])
            {
                case "quit":
                    return 0;
                case "wait":
                    int frames = (int)Math.Round(float.Parse(words[1], CultureInfo.InvariantCulture) / step);
                    for (int i = 0; i < frames; i++) EngineLoop.Step(step);
                    break;
                case "press":
                    Send<IPointerDownHandler>(words[1], 0, (h, e) => h.OnPointerDown(e));
                    break;
                case "click":
                    Send<IPointerUpHandler>(words[1], 0, (h, e) => h.OnPointerUp(e));
                    Send<IPointerClickHandler>(words[1], 0, (h, e) => h.OnPointerClick(e));
                    break;
                case "drag":
                    Send<IDragHandler>(words[1], float.Parse(words[2], CultureInfo.InvariantCulture), (h, e) => h.OnDrag(e));
                    break;
                case "enddrag":
                    Send<IEndDragHandler>(words[1], 0, (h, e) => h.OnEndDrag(e));
                    break;
                case "show":
                    Show();
                    break;
                default:
                    Console.Error.WriteLine("unknown command: " + line);
                    break;
            }
        }
        return 0;
    }

    /// <summary>
    /// The scene: Main on a GameObject, and MainUi whose Info fields are filled with UI objects named
    /// after the fields, each Info's go a panel (named after the Info) over its other fields.
    /// </summary>
    public static void BuildScene()
    {
        new GameObject("Main").AddComponent<Main>();
        uiRoot = new GameObject("MainUi", typeof(RectTransform));
        MainUi ui = uiRoot.AddComponent<MainUi>();
        foreach (FieldInfo infoField in typeof(MainUi).GetFields())
        {
            if (!infoField.FieldType.Name.EndsWith("Info")) continue;
            object info = Activator.CreateInstance(infoField.FieldType);
            GameObject panel = uiRoot;
            foreach (FieldInfo field in infoField.FieldType.GetFields())
            {
                if (field.Name == "go")
                {
                    panel = Create(infoField.Name, uiRoot.transform);
                    panel.SetActive(false);
                    field.SetValue(info, panel);
                }
                else
                {
                    field.SetValue(info, CreateField(field, info, panel));
                }
            }
            infoField.SetValue(ui, info);
        }
        ui.loadingImage = Create("loadingImage", uiRoot.transform).AddComponent<Image>();
        ui.RootGo = Create("RootGo", uiRoot.transform);
        ui.uiTishiInfo.excellentGo.SetActive(false);
        ui.gameInfo.zuijiuduSliderEffect.SetActive(false);
        // The tutorial's tips stay up after its swipe panel closes, so they sit beside that panel.
        foreach (GameObject tip in new[] { ui.xinshouyindaoInfo.duobiTishi, ui.xinshouyindaoInfo.zuijiuduTishi })
        {
            tip.transform.SetParent(uiRoot.transform, false);
            tip.SetActive(false);
        }
    }

    static GameObject Create(string name, Transform parent)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent, false);
        return go;
    }

    // The objects a field sits under when its panel has them (the start panel's groups, the counters
    // and texts of the game panel and the tutorial tip); the first one present is taken.
    static readonly string[][] Parents =
    {
        new[] { "startBtn", "go1" },
        new[] { "zuiyuanJuliText", "go2" }, new[] { "chaopiaoText", "go2", "chaopiaoBg" },
        new[] { "leftJiaBtn", "go2" }, new[] { "rightJiaBtn", "go2" }, new[] { "leftLvText", "go2" },
        new[] { "leftXiaohaoText", "go2" }, new[] { "rightLvText", "go2" }, new[] { "rightXiaohaoText", "go2" },
        new[] { "defenText", "defenGo" }, new[] { "duobiTishiText", "duobiTishi" },
    };

    static object CreateField(FieldInfo field, object info, GameObject panel)
    {
        Transform parent = panel.transform;
        foreach (string[] names in Parents)
        {
            for (int i = 1; names[0] == field.Name && i < names.Length; i++)
            {
                object holder = info.GetType().GetField(names[i])?.GetValue(info);
                if (holder == null) continue;
                parent = holder is GameObject ? ((GameObject)holder).transform : ((Component)holder).transform;
                break;
            }
        }
        Type type = field.FieldType;
        if (type == typeof(DOTweenAnimation))
        {
            // The coin counter's punch, on the counter it belongs to.
            Component counter = (Component)(info.GetType().GetField("chaopiaoBg") ?? info.GetType().GetField("chaopiaoText")).GetValue(info);
            return counter.gameObject.AddComponent<DOTweenAnimation>();
        }
        GameObject go = Create(field.Name, parent);
        // A text object held as a GameObject (the tutorial tip's text) still carries its Text.
        if (type == typeof(GameObject) && field.Name.EndsWith("Text")) go.AddComponent<Text>();
        if (type == typeof(GameObject)) return go;
        if (type == typeof(RectTransform)) return go.transform;
        Component component = go.AddComponent(type);
        if (component is Slider)
        {
            ((Slider)component).targetGraphic = Create("handle", go.transform).AddComponent<Image>();
        }
        return component;
    }

    static void Send<T>(string name, float dx, Action<T, PointerEventData> send) where T : class
    {
        Transform target = GameUtils.FindChildByName(uiRoot.transform, name);
        if (target == null || !target.gameObject.activeInHierarchy)
        {
            Console.Error.WriteLine(name + " is not on screen");
            return;
        }
        PointerEventData eventData = new PointerEventData(EventSystem.current);
        eventData.delta = new Vector2(dx, 0);
        foreach (T handler in target.GetComponents<T>())
        {
            send(handler, eventData);
        }
    }

    static void Show()
    {
        foreach (Transform t in uiRoot.GetComponentsInChildren<Transform>())
        {
            if (t == uiRoot.transform) continue;
            Text text = t.GetComponent<Text>();
            Slider slider = t.GetComponent<Slider>();
            Image image = t.GetComponent<Image>();
            if (text != null) Console.WriteLine(t.name + ": " + text.text);
            else if (slider != null) Console.WriteLine(t.name + ": " + F(slider.value));
            else if (image != null) Console.WriteLine(t.name + ": " + F(image.fillAmount));
            else Console.WriteLine(t.name);
        }
        var hero = PlayerGameInfo.Instance.Hero;
        if (hero == null || hero.Data == null)
        {
            Console.WriteLine("hero: none");
        }
        else
        {
            Vector3 p = hero.spacial.worldPosi;
            Console.WriteLine("hero: x=" + F(p.x) + " z=" + F(p.z) + " tilt=" + F(PhysicalController.Instance.RotationRatio()) + " down=" + (hero.Data.IsDie ? "true" : "false"));
        }
        Console.Out.Flush();
    }

    static string F(float value)
    {
        return value.ToString("0.###", CultureInfo.InvariantCulture);
    }
}
