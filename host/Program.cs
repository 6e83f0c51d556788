/*
 * Runs the game as a console program that takes the engine's place. Start hands Build to the scene
 * loader and ends a first frame, so the scene is built, its scripts wake and their Start methods
 * run before anything is printed. Each input line then goes through Run. Run finds an object by
 * path, calls the matching handlers on its enabled scripts, ends a frame and returns the printed
 * scene. Build fills the scripts' serialized fields by reflection through Add and Set, under an
 * inactive Canvas that is switched on only at the end.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The start program: does the engine's part. It builds the scene in code, as a scene file would,
/// reads typed commands, passes them on as Unity's event system would, ends a frame after each
/// and prints what the player would see.
/// </summary>
public static class Program
{
    /// <summary>
    /// Made in Build and read by Show, so Show only works once a scene has been loaded.
    /// </summary>
    private static AudioMixer mixer;

    public static void Main()
    {
        Start();
        Console.Write(Show());
        // Reading stops at the end of input, when ReadLine gives null.
        for (string line; (line = Console.ReadLine()) != null;)
        {
            try
            {
                Console.Write(Run(line));
            }
            catch (Exception e)
            {
                // As Unity's console: the error is shown and the game goes on.
                Console.WriteLine(e);
            }
        }
    }

    public static void Start()
    {
        SceneManager.build = Build;
        // LoadScene only records the index. The EndFrame that follows removes any old roots, calls
        // Build, then runs the Start methods queued when Build switched the Canvas on.
        SceneManager.LoadScene(0);
        Engine.EndFrame();
    }

    /// <summary>
    /// click PATH, drag PATH TARGET (- for nothing), enter PATH, exit PATH, slide PATH VALUE.
    /// </summary>
    public static string Run(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // && binds tighter than ||, so every command needs a path and drag also needs a target
        // word; "click" alone or "drag Cards/0" gets the help line.
        if (words.Length < 2 || words[0] == "drag" && words.Length < 3)
        {
            return "commands: click PATH, drag PATH TARGET, enter PATH, exit PATH, slide PATH VALUE\n";
        }
        GameObject target = Find(words[1]);
        // The drop target is looked up only for a drag whose last word is not -, so "drag Cards/0
        // -" ends the drag over nothing.
        GameObject drop = words[0] == "drag" && words[2] != "-" ? Find(words[2]) : null;
        // A missing target is reported before a missing drop; with no Region9, "drag Cards/0
        // Region9" gives "nothing at Region9".
        if (target == null || drop == null && words[0] == "drag" && words[2] != "-")
        {
            return "nothing at " + (target == null ? words[1] : words[2]) + "\n";
        }
        // One event object goes to every handler of the command, and pointerDrag names the dragged
        // object so a drop handler can tell what arrives.
        var eventData = new PointerEventData { button = PointerEventData.InputButton.Left, pointerDrag = target };
        switch (words[0])
        {
            case "click":
                Send<IPointerClickHandler>(target, handler => handler.OnPointerClick(eventData));
                break;
            case "enter":
                Send<IPointerEnterHandler>(target, handler => handler.OnPointerEnter(eventData));
                break;
            case "exit":
                Send<IPointerExitHandler>(target, handler => handler.OnPointerExit(eventData));
                break;
            case "slide":
                // float.Parse follows the current culture. The Slider clamps the value and calls
                // its listeners only if it changed. An object without a Slider throws, and Main
                // prints the error.
                target.GetComponent<Slider>().value = float.Parse(words[2]);
                break;
            case "drag":
                // The whole drag runs in one command, so whatever these handlers destroy or enable
                // only takes effect after the end-drag handler, at EndFrame.
                Send<IBeginDragHandler>(target, handler => handler.OnBeginDrag(eventData));
                Send<IDragHandler>(target, handler => handler.OnDrag(eventData));
                if (drop != null)
                {
                    Send<IDropHandler>(drop, handler => handler.OnDrop(eventData));
                }
                Send<IEndDragHandler>(target, handler => handler.OnEndDrag(eventData));
                break;
            default:
                // An unknown word returns before EndFrame, so no frame passes; it is reached only
                // when the path was found.
                return "unknown command: " + words[0] + "\n";
        }
        // Ending the frame here removes what the handlers destroyed and runs Start on scripts they
        // enabled, so Show prints the settled state.
        Engine.EndFrame();
        return Show();
    }

    // No events to disabled scripts or inactive objects.
    private static void Send<T>(GameObject target, Action<T> call)
    {
        // Every component that implements T gets the call, in component order, so a Button and a
        // script on one object both hear a click. An inactive parent also blocks it, since
        // isActiveAndEnabled checks the whole chain.
        foreach (T handler in target.GetComponents<T>())
        {
            if ((handler as Behaviour).isActiveAndEnabled)
            {
                call(handler);
            }
        }
    }

    /// <summary>
    /// Names objects from the Canvas down, with '/'; a number is a child's index.
    /// </summary>
    public static GameObject Find(string path)
    {
        // The walk starts at the root named Canvas, so Prefabs can't be reached; First throws if
        // no root has that name.
        Transform found = SceneManager.GetActiveScene().GetRootGameObjects().First(root => root.name == "Canvas").transform;
        foreach (string part in path.Split('/'))
        {
            if (found != null)
            {
                // A part that parses as a number is always an index, so a child named only by
                // digits can't be found by name. "Cards/5" with two cards gives null, which stays
                // null through the remaining parts.
                found = int.TryParse(part, out int index) ? (index >= 0 && index < found.childCount ? found.GetChild(index) : null) : found.Find(part);
            }
        }
        return found?.gameObject;
    }

    /// <summary>
    /// The active tree, an object a line, with what a player sees of it; then the mixer's volumes.
    /// </summary>
    public static string Show()
    {
        var shown = new StringBuilder();
        // Every root is printed, but Prefabs is inactive and so drops out in Print.
        foreach (GameObject root in SceneManager.GetActiveScene().GetRootGameObjects())
        {
            Print(shown, root, "");
        }
        shown.Append("mixer");
        foreach (string volume in new[] { "MasterVolume", "MusicVolume", "SFXVolume" })
        {
            // A volume shows only once something has set it in the mixer; until then GetFloat
            // gives false.
            if (mixer.GetFloat(volume, out float value))
            {
                shown.Append(" " + volume + " " + value);
            }
        }
        return shown.AppendLine().ToString();
    }

    private static void Print(StringBuilder shown, GameObject gameObject, string indent)
    {
        // Returning before the children hides a whole inactive subtree, though only activeSelf is
        // checked.
        if (!gameObject.activeSelf)
        {
            return;
        }
        shown.Append(indent + gameObject.name);
        foreach (Component component in gameObject.GetComponents<Component>())
        {
            // Each component adds its part to the line in component order, the Transform first.
            // Its arm also takes the RectTransform and prints only the x scale and the local x and
            // y, as in " x1.2 at (10, 0)".
            shown.Append(component switch
            {
                TextMeshProUGUI text => Quote(text.text) + Tint(text.color),
                Text text => Quote(text.text) + Tint(text.color),
                Image image => (image.sprite ? " [" + image.sprite.name + "]" : "") + Tint(image.color),
                Slider slider => " " + slider.value,
                AudioSource audio => string.Concat(audio.played.Select(clip => " sound " + clip.name)),
                Transform transform => (transform.localScale.x != 1 ? " x" + transform.localScale.x : "") + (transform.localPosition != Vector3.zero ? " at (" + transform.localPosition.x + ", " + transform.localPosition.y + ")" : ""),
                _ => ""
            });
        }
        shown.AppendLine();
        foreach (Transform child in gameObject.transform)
        {
            Print(shown, child.gameObject, indent + "  ");
        }
    }

    private static string Quote(string text)
    {
        // Null or empty text adds nothing to the line.
        return string.IsNullOrEmpty(text) ? "" : " \"" + text + "\"";
    }

    private static string Tint(Color color)
    {
        // White is the default and prints nothing. Any other colour prints with up to two
        // decimals, so yellow shows as (1, 0.92, 0.02, 1).
        return color == Color.white ? "" : $" colour ({color.r:0.##}, {color.g:0.##}, {color.b:0.##}, {color.a:0.##})";
    }

    // The scene of the game, as its scene file would hold it.
    private static void Build()
    {
        // Both roots start inactive. No script under the Canvas wakes until it is switched on at
        // the end, when all fields are set. Prefabs never is, so its templates stay asleep and
        // only their clones run.
        GameObject canvas = Make("Canvas", null, false), prefabs = Make("Prefabs", null, false);
        Add<Canvas>(canvas);

        // The templates are active themselves, so a clone is active and wakes once it sits under
        // an active parent.
        GameObject effect = Make("Effect", prefabs), point = Make("Point", prefabs), order = Make("Order", prefabs), card = Make("Card", prefabs);
        var monsters = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            monsters[i] = Make("Monster" + (i + 1), order, false);
            Label("Count", monsters[i]);
        }
        // Names must match the script's field names as written, monstrs included. A name with no
        // field makes GetField give null, and Set then throws.
        Add<Order>(order, "effectExecute", effect, "monstrs", monsters);
        Image face = Add<Image>(card);
        Add<CanvasGroup>(card);
        Image picture = Add<Image>(Make("Image", card));
        TextMeshProUGUI level = Label("Level", card), solary = Label("Solary", card), stress = Label("Stress", card);
        Image regionImage = Add<Image>(Make("Region", card));
        GameObject numbers = Make("Numbers", card);
        Add<TextMeshProUGUI>(numbers);
        Add<CardStat>(card, "effectOut", effect, "_Level", level, "_Solary", solary, "_StressResistance", stress,
            "imageSpecializations", new[] { Art("AntiSpammer", 3, 4), Art("PR", 3, 4), Art("ContentManager", 3, 4), Art("Opponent", 3, 4) },
            "stressResistance", 5, "countStepsForRecovery", (byte)2, "minusReputation", 1, "outgoingNumbers", Add<OutgoingNumbers>(numbers),
            "image", picture, "levelEnemy", 3, "solaryEnemy", 30, "stressResistanceEnemy", 5);
        Add<DragNDrop>(card, "_cardImage", face, "regSprites", new[] { Art("Hand"), Art("Region1"), Art("Region2"), Art("Region3") }, "regImage", regionImage);

        CardSlot hand = Add<CardSlot>(Make("Cards", canvas));
        var regions = new OrderSlot[3];
        var areas = new GameObject[3];
        var areaNumbers = new OutgoingNumbers[3];
        for (int i = 0; i < 3; i++)
        {
            // Regions are numbered from 1, and Step finds a card's area as areas[region - 1].
            regions[i] = Add<OrderSlot>(Make("Region" + (i + 1), canvas), "region", i + 1);
        }
        // An area holds only its orders, so it shows its number of new orders itself.
        for (int i = 0; i < 3; i++)
        {
            areas[i] = Make("Area" + (i + 1), canvas);
            Add<TextMeshProUGUI>(areas[i]);
            areaNumbers[i] = Add<OutgoingNumbers>(areas[i]);
        }
        // Blocker is one object, shared by CardSelect as buttonDisable and by CreatingOrders as
        // isLocked.
        GameObject select = Make("CardSelect", canvas, false), change = Make("ChangeButton", canvas, false), blocker = Make("Blocker", canvas, false);
        GameObject deck = Make("DeckButton", canvas), stepButton = Make("StepButton", canvas), orders = Make("Orders", canvas);
        GameObject reputationObject = Make("Reputation", canvas), gameOverObject = Make("GameOver", canvas, false), settings = Make("Settings", canvas);

        CardSelect cardSelect = Add<CardSelect>(select, "card", card, "changeCardsSaved", 2, "rangeSolary", new[] { 10, 20, 30 },
            "probabilityStrongOne", 60, "probabilityStrongTwo", 30, "probabilityStrongThree", 10, "buttonDisable", blocker,
            "buttonChange", change, "changeText", Label("Text", change), "killScript", Add<KillAllChildren>(select));
        Add<Button>(change).onClick.AddListener(cardSelect.RunChangeCards);
        DeckOfCards deckOfCards = Add<DeckOfCards>(deck, "cardSelect", select);
        Add<Button>(deck).onClick.AddListener(deckOfCards.NewCards);
        Reputation reputation = Add<Reputation>(reputationObject, "reputation", 10);
        Add<TextMeshProUGUI>(reputationObject);
        CreatingOrders creatingOrders = Add<CreatingOrders>(orders, "specializations", new[] { 1, 2, 3 }, "countOrders", 2, "newCountOrders", 3,
            "stepChange", 5, "order", order, "areas", areas, "outgoingNumbers", areaNumbers, "reputation", reputation, "minusRep", 1, "isLocked", blocker);

        // GameOver is added bare and filled in by Set below, since its fields need the Step that
        // in turn needs it.
        GameOver gameOver = Add<GameOver>(gameOverObject);
        Step step = Add<Step>(stepButton, "creatingOrders", creatingOrders, "deckOfCards", deckOfCards, "hand", hand, "regions", regions, "areas", areas,
            "reputation", reputation, "gameOver", gameOver, "money", 100, "reward", 10, "moneyText", Label("Money", stepButton), "stepsToWin", 20);
        Add<Button>(stepButton).onClick.AddListener(step.NextStep);
        GameObject graph = Make("Graph", gameOverObject), restart = Make("Restart", gameOverObject);
        Set(gameOver, "stepButton", step, "graphContainer", Add<Graph>(graph, "point", point, "xStep", 40f, "yStep", 20f, "killScript", Add<KillAllChildren>(graph)),
            "gameOverText", Add<Text>(gameOverObject), "window", Add<Image>(gameOverObject), "windowWin", Art("Win"), "windowLoss", Art("Loss"),
            "winAudio", new AudioClip { name = "win" }, "loseAudio", new AudioClip { name = "lose" }, "audioData", Add<AudioSource>(gameOverObject));
        Add<Button>(restart).onClick.AddListener(gameOver.Restart);

        mixer = new AudioMixer { name = "Mixer" };
        var sliders = new Slider[3];
        string[] names = { "Master", "Music", "SFX" };
        for (int i = 0; i < 3; i++)
        {
            // The range -80 to 0 holds the starting value 0, so making a slider fires no event.
            sliders[i] = Add<Slider>(Make(names[i], settings), "minValue", -80f, "maxValue", 0f);
        }
        MixerController mixerController = Add<MixerController>(settings, "myAudioMixer", mixer, "MasterSlider", sliders[0], "MusicSlider", sliders[1], "SFXSlider", sliders[2]);
        // The slider's value is dropped; the controller's methods take no argument.
        sliders[0].onValueChanged.AddListener(value => mixerController.SetMasterVolume());
        sliders[1].onValueChanged.AddListener(value => mixerController.SetMusicVolume());
        sliders[2].onValueChanged.AddListener(value => mixerController.SetSFXVolume());

        // Switching the Canvas on wakes its tree in order. Awake and OnEnable run now, after every
        // field and sibling component is in place, such as the text that Reputation's Awake
        // writes, added after the script. Start waits for the end of the frame.
        canvas.SetActive(true);
    }

    private static GameObject Make(string name, GameObject parent, bool active = true)
    {
        // A new object starts as a scene root and leaves the root list when SetParent gives it a
        // parent.
        var gameObject = new GameObject(name);
        gameObject.SetActive(active);
        if (parent != null)
        {
            gameObject.transform.SetParent(parent.transform);
        }
        return gameObject;
    }

    private static T Add<T>(GameObject gameObject, params object[] fields) where T : Component, new()
    {
        return Set(gameObject.AddComponent<T>(), fields);
    }

    // Sets serialized fields, given as name, value, name, value...
    private static T Set<T>(T component, params object[] fields)
    {
        for (int i = 0; i < fields.Length; i += 2)
        {
            // Pairs are read two at a time, so an odd count throws. The field is looked up on T,
            // public or not, and the value must suit its type or SetValue throws.
            typeof(T).GetField((string)fields[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(component, fields[i + 1]);
        }
        return component;
    }

    private static TextMeshProUGUI Label(string name, GameObject parent)
    {
        return Add<TextMeshProUGUI>(Make(name, parent));
    }

    // Blank art: a name and a size.
    private static Sprite Art(string name, float width = 1, float height = 1)
    {
        // The size goes into the bounds, 1 by 1 unless given.
        return new Sprite { name = name, bounds = new Bounds(Vector3.zero, new Vector3(width, height, 0)) };
    }
}
