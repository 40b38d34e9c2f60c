using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Cinemachine;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The garden scene, built in code as the engine loads a scene file and the inspector sets its
/// fields; art is blank. Screen() reads back what the screen shows.
/// </summary>
public class Scene
{
    /// <summary>
    /// The sign's interact event shows this line with an empty speaker name.
    /// </summary>
    public const string SignText = "Mind the mandrakes: pull two and the garden is yours.";

    /// <summary>
    /// These references exist only so that Screen can read the scene back; the game's scripts get
    /// their own references through Wire.
    /// </summary>
    public Transform player;
    public Transform interactBox;
    public Animator playerAnimator;
    public SpriteRenderer heldPlant;
    public CinemachineVirtualCamera virtualCamera;
    public CinemachineConfiner2D confiner;
    public Transform buttonIcon;
    public GameObject textPanel;
    public GameObject speakerNamePanel;
    public TextMeshProUGUI dialogueText;
    public TextMeshProUGUI speakerNameText;
    public TextMeshProUGUI scoreText;
    public GameObject winImage;
    public Animator minigamePanelAnimator;

    /// <summary>
    /// Unloads any earlier scene, then creates the objects in the engine's Update order and wakes them.
    /// </summary>
    public static Scene Build()
    {
        // Clear marks every earlier component and its GameObject destroyed, so references kept
        // from an earlier Build compare equal to null and take no part in later frames.
        Engine.Clear();
        var scene = new Scene();

        // Managers come first because SendAll walks components in creation order, so each frame
        // they update before the UI and the player.
        GameManager gameManager = Make("Game Manager", null, default).AddComponent<GameManager>();
        MinigameManager minigameManager = Make("Minigame Manager", null, default).AddComponent<MinigameManager>();
        CutsceneManager cutsceneManager = Make("Cutscene Manager", null, default).AddComponent<CutsceneManager>();

        DialogueBox dialogueBox = Ui("Dialogue Box", null).AddComponent<DialogueBox>();
        scene.textPanel = Ui("Text Panel", dialogueBox.transform);
        scene.dialogueText = scene.textPanel.AddComponent<TextMeshProUGUI>();
        scene.speakerNamePanel = Ui("Speaker Name Panel", scene.textPanel.transform);
        scene.speakerNameText = scene.speakerNamePanel.AddComponent<TextMeshProUGUI>();
        // The box's private fields point at its own child panels and texts, the same objects
        // Screen prints, so whatever the box writes shows up on screen.
        Wire(dialogueBox, "textPanel", scene.textPanel, "speakerNamePanel", scene.speakerNamePanel,
            "dialogueText", scene.dialogueText, "speakerNameText", scene.speakerNameText);
        ScorePanel scorePanel = Ui("Score Panel", null).AddComponent<ScorePanel>();
        scene.scoreText = scorePanel.gameObject.AddComponent<TextMeshProUGUI>();
        Wire(scorePanel, "scoreText", scene.scoreText);
        WinPanel winPanel = Ui("Win Panel", null).AddComponent<WinPanel>();
        scene.winImage = Ui("Win Image", winPanel.transform);
        scene.winImage.AddComponent<Image>();
        Wire(winPanel, "winImage", scene.winImage);
        InteractIcon interactIcon = Ui("Interact Icon", null).AddComponent<InteractIcon>();
        scene.buttonIcon = Ui("Button Icon", interactIcon.transform).transform;
        Wire(interactIcon, "buttonIcon", scene.buttonIcon);
        GameObject panelBase = Ui("Minigame Panel Base", null);
        scene.minigamePanelAnimator = panelBase.AddComponent<Animator>();

        // Prefab keeps the button out of the running scene: InScene skips it, so it gets no Awake
        // or Update and is not found by FindObjectsOfType. Only clones made by Instantiate run.
        GameObject keyboardButton = Engine.Prefab(Ui("Keyboard Button", null));
        // Keys treats a white button as selected, so the unselected colour here must differ from
        // white, as grey does.
        Wire(keyboardButton.AddComponent<KeyboardButton>(), "buttonImage", keyboardButton.AddComponent<Image>(),
            "buttonText", keyboardButton.AddComponent<TextMeshProUGUI>(), "unselectedButtonColor", Color.grey);
        // Each name here matches the minigameName that one of the two Mandrake calls below passes.
        var minigames = new List<MinigameData>
        {
            Minigame("Mash", keyboardButton, 10f, false, KeyCode.J, KeyCode.K, KeyCode.L),
            Minigame("Random Mash", keyboardButton, 8f, true, KeyCode.U, KeyCode.I, KeyCode.O, KeyCode.P),
        };

        // With orthographicSize 5, WorldToScreenPoint maps 1080 / (2 × 5) = 108 pixels per world
        // unit. For example, an object 1 unit right of the camera lands at x = 960 + 108 = 1068.
        Make("Main Camera", null, new Vector3(0, 0, -10)).AddComponent<Camera>().orthographicSize = 5;
        GameObject virtualCamera = Make("Virtual Camera", null, default);
        scene.virtualCamera = virtualCamera.AddComponent<CinemachineVirtualCamera>();
        scene.virtualCamera.m_Lens.OrthographicSize = 5;
        scene.confiner = virtualCamera.AddComponent<CinemachineConfiner2D>();
        CameraController cameraController = virtualCamera.AddComponent<CameraController>();
        Wire(cameraController, "cinemachineVirtualCamera", scene.virtualCamera, "cinemachineConfiner2D", scene.confiner);

        GameObject player = Make("Player", null, default);
        // The stub virtual camera moves the main camera onto its Follow target in each LateUpdate,
        // so this keeps the view on the player. Its lens of 5 is copied to the main camera every
        // frame.
        scene.player = scene.virtualCamera.Follow = player.transform;
        PlayerController playerController = player.AddComponent<PlayerController>();
        Rigidbody2D body = player.AddComponent<Rigidbody2D>();
        body.drag = 10;
        scene.playerAnimator = player.AddComponent<Animator>();
        // Physics compares distances in x and y against the sum of the two radii. This body
        // collider is not a trigger, so it only meets trigger colliders.
        player.AddComponent<Collider2D>().radius = 0.25f;
        scene.heldPlant = Make("Held Plant", player.transform, new Vector3(0, 0.5f)).AddComponent<SpriteRenderer>();
        Transform interactBoxPivot = Make("Interact Box Pivot", player.transform, default).transform;
        // The box sits 0.6 along the pivot's forward (z) axis. While the pivot is unturned, the
        // box shares the player's x and y, and Physics, which measures only x and y, treats it as
        // centred on the player. Turning the pivot swings it out.
        scene.interactBox = Make("Interact Box", interactBoxPivot, new Vector3(0, 0, 0.6f)).transform;
        Wire(scene.interactBox.gameObject.AddComponent<PlayerInteractBox>(), "playerController", playerController);
        Collider2D boxCollider = scene.interactBox.gameObject.AddComponent<Collider2D>();
        boxCollider.isTrigger = true;
        // A reach of 0.3 plus the default collider radius of 0.5 means the box overlaps an
        // interactable whose centre is closer than 0.8 units. The box also overlaps the player's
        // own collider, which is on another GameObject, so that pair enters as well.
        boxCollider.radius = 0.3f;
        // A second of an arrow key walks about two units: force per second / drag.
        Wire(playerController, "cameraController", cameraController, "selfTransform", player.transform,
            "selfRigidbody2D", body, "selfAnimator", scene.playerAnimator, "moveSpeed", 1200f,
            "interactBoxPivot", interactBoxPivot, "mandrakeSpriteRenderer", scene.heldPlant,
            "minigameCameraPivot", Make("Minigame Camera Pivot", player.transform, new Vector3(0, 0.5f)).transform);

        // The mandrakes stand 3 units apart, more than twice the 0.8 reach, so the box never
        // overlaps both at once.
        Mandrake("Mandrake 1", 3, "Mash");
        Mandrake("Mandrake 2", 6, "Random Mash");

        // The three lists below line up by index: entry i gives the line, the speaker and the
        // camera target of step i.
        GameObject witch = Make("Witch", null, new Vector3(0, 3));
        var cutscene = ScriptableObject.CreateInstance<CutsceneData>();
        cutscene.cutsceneName = "Witch";
        cutscene.dialogue = new List<string> { "Welcome to my garden, dear.", "The Witch points at the mandrakes.", "Pull two of them for me." };
        cutscene.speakerName = new List<string> { "Witch", "", "Witch" };
        cutscene.cameraTargets = new List<CutsceneCameraTarget> { CutsceneCameraTarget.Interaction, CutsceneCameraTarget.Player, CutsceneCameraTarget.Interaction };
        // Make takes world positions, so these pivots sit 0.8 above the witch at y = 3, 0.8 below
        // it and 0.4 below it, whatever their parent.
        Wire(witch.AddComponent<NPCCutsceneStarter>(), "selfCollider2D", witch.AddComponent<Collider2D>(),
            "interactIconPivot", Make("Witch Icon Pivot", witch.transform, new Vector3(0, 3.8f)).transform,
            "playerPivot", Make("Witch Player Pivot", witch.transform, new Vector3(0, 2.2f)).transform,
            "cutsceneCameraPivot", Make("Witch Camera Pivot", witch.transform, new Vector3(0, 2.6f)).transform,
            "cutsceneData", cutscene);

        GameObject sign = Make("Sign", null, new Vector3(-3, 0));
        Transform signIconPivot = Make("Sign Icon Pivot", sign.transform, new Vector3(-3, 0.8f)).transform;
        var signEvents = sign.AddComponent<InteractableUnityEventWrapper>();
        Wire(signEvents, "selfCollider2D", sign.AddComponent<Collider2D>());
        signEvents.OnHighlight = Event(() => interactIcon.SetCurrentTarget(signIconPivot));
        // Walking away from the sign also hides its text, since nothing else closes the dialogue
        // the sign opened.
        signEvents.OnUnhighlight = Event(() =>
        {
            interactIcon.RemoveCurrentTarget();
            dialogueBox.HideDialogueText();
        });
        signEvents.OnInteract = Event(() => dialogueBox.ShowDialogueText("", SignText));

        // Two points are needed, one for each mandrake, which is what SignText promises.
        Wire(gameManager, "winPanel", winPanel, "scorePanel", scorePanel, "totalScoreNeeded", 2);
        Wire(minigameManager, "playerController", playerController, "cameraController", cameraController,
            "minigamePanelAnimator", scene.minigamePanelAnimator, "gameManager", gameManager,
            "panelBase", panelBase.transform, "lensSize", 3f, "minigameDataList", minigames);
        Wire(cutsceneManager, "dialogueBox", dialogueBox, "playerController", playerController,
            "cameraController", cameraController, "lensSize", 3f);
        // Awake runs after all wiring, so every Awake sees its fields set. Prefab components are
        // skipped here and wake when they are cloned.
        Engine.Awake();
        return scene;
    }

    /// <summary>
    /// Holds the keys for that many frames, then lets go of them all for one frame; with no keys,
    /// waits that many frames.
    /// </summary>
    public void Hold(int frames, params KeyCode[] keys)
    {
        // With keys, Hold runs frames + 1 frames. For example, Hold(3, E) holds E for three
        // frames, so GetKeyDown(E) is true only on the first, and then leaves one frame with
        // nothing held so that the next line's keys count as newly down. With no keys it runs
        // exactly frames frames.
        for (int i = 0; i < frames; i++) Engine.Frame(keys);
        if (keys.Length > 0) Engine.Frame();
    }

    /// <summary>
    /// The running minigame's progress bar, if a minigame panel was spawned.
    /// </summary>
    public Slider Progress => Object.FindObjectsOfType<Slider>().FirstOrDefault();

    /// <summary>
    /// The running minigame's keys, the selected ones (in the selected colour) in brackets.
    /// </summary>
    public List<string> Keys => Object.FindObjectsOfType<KeyboardButton>()
        .Select(b => b.GetComponent<Image>().color.Equals(Color.white) ? $"[{b.GetComponent<TextMeshProUGUI>().text}]" : b.GetComponent<TextMeshProUGUI>().text)
        .ToList();

    /// <summary>
    /// What the screen shows, a line a part.
    /// </summary>
    public Dictionary<string, string> Screen()
    {
        // The icon's position is treated as a screen point: Under compares it against
        // interactables projected through the main camera.
        Vector3 at = player.position, icon = buttonIcon.position;
        return new Dictionary<string, string>
        {
            ["player"] = $"({at.x:0.00}, {at.y:0.00}) {(playerAnimator.GetBool("isMoving") ? "moving" : "standing")}",
            ["camera"] = $"follows {virtualCamera.Follow.name}, lens {virtualCamera.m_Lens.OrthographicSize:0.00}, confiner {(confiner.enabled ? "on" : "off")}",
            ["icon"] = buttonIcon.gameObject.activeSelf ? $"over {Under(icon)} at ({icon.x:0}, {icon.y:0})" : "hidden",
            ["dialogue"] = textPanel.activeSelf ? (speakerNamePanel.activeSelf ? $"[{speakerNameText.text}] " : "") + dialogueText.text : "hidden",
            ["minigame"] = minigamePanelAnimator.lastTrigger == "Show" ? $"shown, keys {string.Join(" ", Keys)}, progress {Progress.value}/{Progress.maxValue}" : "hidden",
            ["holding"] = heldPlant.sprite != null ? heldPlant.sprite.name : "nothing",
            ["score"] = scoreText.text,
            ["win"] = winImage.activeSelf ? "shown" : "hidden",
        };
    }

    /// <summary>
    /// The interactable that shows on screen nearest to this screen point.
    /// </summary>
    static string Under(Vector3 screenPoint) => Object.FindObjectsOfType<MonoBehaviour>().Where(b => b is IInteractable)
        .OrderBy(b => ((Vector2)(Camera.main.WorldToScreenPoint(b.transform.position) - screenPoint)).magnitude).First().name;

    /// <summary>
    /// Builds one minigame as a prefab panel holding a SimpleButtonMashMinigame and its children.
    /// totalButtons is the number of keys given, so Mash has 3 and Random Mash has 4. The panel
    /// only comes alive when it is cloned.
    /// </summary>
    static MinigameData Minigame(string name, GameObject keyboardButton, float maxProgress, bool random, params KeyCode[] keys)
    {
        GameObject panel = Engine.Prefab(Ui(name + " Panel", null));
        Wire(panel.AddComponent<SimpleButtonMashMinigame>(),
            "mandrakeRectTransform", Ui("Mandrake Image", panel.transform).transform,
            "progressSlider", Ui("Progress", panel.transform).AddComponent<Slider>(),
            "keyboardButtonPanel", Ui("Keyboard Button Panel", panel.transform).transform,
            "keyboardButtonPrefab", keyboardButton, "mandrakePosMoveAmount", 10f,
            "keyCodeButtons", keys.ToList(), "totalButtons", keys.Length, "beginDelay", 0.5f,
            "maxProgress", maxProgress, "addedProgress", 1f, "endDelay", 1f,
            "changeButtonRandomly", random, "changeChance", 25f);
        var data = ScriptableObject.CreateInstance<MinigameData>();
        data.minigameName = name;
        // The art is blank, so the sprite carries only a name, which Screen prints as what is
        // held.
        data.mandrakeSprite = new Sprite { name = "Mandrake" };
        data.minigamePanelPrefab = panel;
        return data;
    }

    static void Mandrake(string name, float x, string minigameName)
    {
        GameObject plant = Make(name, null, new Vector3(x, 0));
        Wire(plant.AddComponent<Mandrake>(), "selfAnimator", plant.AddComponent<Animator>(),
            "selfSpriteRenderer", plant.AddComponent<SpriteRenderer>(), "selfCollider2D", plant.AddComponent<Collider2D>(),
            "playerPivot", Make(name + " Player Pivot", plant.transform, new Vector3(x, -0.6f)).transform,
            "interactIconPivot", Make(name + " Icon Pivot", plant.transform, new Vector3(x, 0.8f)).transform,
            "minigameName", minigameName);
    }

    /// <summary>
    /// The position is set after SetParent, and the position setter takes world coordinates. So
    /// even under a parent, the argument is a world position, and default puts a child at the world
    /// origin, not on its parent.
    /// </summary>
    static GameObject Make(string name, Transform parent, Vector3 position, params System.Type[] components)
    {
        var made = new GameObject(name, components);
        made.transform.SetParent(parent);
        made.transform.position = position;
        return made;
    }

    static GameObject Ui(string name, Transform parent) => Make(name, parent, default, typeof(RectTransform));

    static UnityEvent Event(System.Action call)
    {
        var unityEvent = new UnityEvent();
        unityEvent.AddListener(call);
        return unityEvent;
    }

    /// <summary>
    /// Sets fields by name, private ones too, as the inspector does: name, value, name, value, ...
    /// </summary>
    static void Wire(Component component, params object[] namesAndValues)
    {
        // Values are taken in name/value pairs. GetField searches only fields the type itself can
        // see, so a misspelt name gives null and SetValue then throws, stopping Build. A value of
        // the wrong type also throws.
        for (int i = 0; i < namesAndValues.Length; i += 2)
            component.GetType().GetField((string)namesAndValues[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .SetValue(component, namesAndValues[i + 1]);
    }
}
