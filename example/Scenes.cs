/*
 * Builds each scene as the Unity editor would: the GameObjects, their components and the
 * Inspector's field values. All game behaviour stays in the components of src/.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Builds the three scenes the host can load, registering one builder per name, and keeps in static
/// fields the objects the host later clicks and reads. Both game scenes start with BuildCommon,
/// which makes the canvas, board, texts, buttons, dialogs and two prefabs and hands back the
/// manager and the prefabs. Each builder then adds its own set's components and wires their fields
/// to the shared objects. Every builder resets isPlayer and clears buttons, because these statics
/// outlive the scene that filled them.
/// </summary>
public static class Scenes
{
    /// <summary>The objects of the current scene that the host reads and clicks.</summary>
    public static Dictionary<string, Button> buttons = new Dictionary<string, Button>();
    public static Toggle sound;
    public static Dropdown panelColor, numberColor;
    public static Image game, panel;
    public static GridLayoutGroup board;
    public static Text score, best, added, round;
    public static GameObject popups, newGame, gameConfig;
    public static AudioSource audio;
    /// <summary>
    /// True only while the player scene is loaded; Program.Show and Run both branch on it.
    /// </summary>
    public static bool isPlayer;

    /// <summary>
    /// The host's panel command accepts 0 to PanelColors - 1, here 0 to 3.
    /// </summary>
    public const int PanelColors = 4;

    public static void RegisterAll()
    {
        UnityEngine.SceneManagement.SceneManager.Register("2048", Build2048);
        UnityEngine.SceneManagement.SceneManager.Register("20482", Build20482);
        UnityEngine.SceneManagement.SceneManager.Register("player", BuildPlayer);
    }

    /// <summary>
    /// Makes a named object with a RectTransform and a T, attached to parent with its local
    /// position kept, or a root when parent is null.
    /// </summary>
    private static T Ui<T>(string name, Transform parent) where T : Component, new()
    {
        var go = new GameObject(name, typeof(RectTransform));
        if (parent != null) go.transform.SetParent(parent, false);
        return go.AddComponent<T>();
    }

    /// <summary>
    /// Also registers the button for Program's click and Show, replacing any earlier button of that
    /// name.
    /// </summary>
    private static Button NewButton(string name, Transform parent)
    {
        return buttons[name] = Ui<Button>(name, parent);
    }

    /// <summary>The parts both game sets share; the set's own components are added after.</summary>
    private static void BuildCommon(out GameObject manager, out Image cellPrefab, out GameObject tilePrefab)
    {
        isPlayer = false;
        buttons.Clear();
        Transform canvas = Ui<GraphicRaycaster>("Canvas", null).transform;
        Ui<EventSystem>("EventSystem", null);
        panel = Ui<Image>("Panel", canvas);
        panel.raycastTarget = false;
        game = Ui<Image>("game", canvas);
        game.gameObject.layer = 8;
        ((RectTransform)game.transform).rect = new Rect(-250, -250, 500, 500);
        // game spans -250 to 250 on both axes and the board -225 to 225, both centred on the
        // origin, so Swipe's press at (0,0) falls on both.
        board = Ui<GridLayoutGroup>("gamePanel", game.transform);
        ((RectTransform)board.transform).rect = new Rect(-225, -225, 450, 450);
        board.spacing = new Vector2(10, 10);

        // MakePrefab takes the cell out of the scene, so it gets no Start or Update and
        // FindObjectsOfType does not find it.
        cellPrefab = EngineLoop.MakePrefab(Ui<Image>("cell", null));
        tilePrefab = new GameObject("number", typeof(RectTransform));
        tilePrefab.AddComponent<Image>();
        Ui<Text>("numText", tilePrefab.transform);
        // The prefab is made after its Text child is added, so the child leaves the scene with it;
        // Program.Number reads that child's text.
        EngineLoop.MakePrefab(tilePrefab);

        score = Ui<Text>("durrScore", canvas);
        best = Ui<Text>("highScore", canvas);
        added = Ui<Text>("addScore", canvas);
        NewButton("newgame", canvas);
        NewButton("config", canvas);
        NewButton("gameover", canvas);
        sound = Ui<Toggle>("onEff", canvas);
        sound.isOn = true;
        panelColor = Ui<Dropdown>("setPanelColor", canvas);
        numberColor = Ui<Dropdown>("setNumberColor", canvas);
        // The dialogs sit under popups, and Show tests each one by activeInHierarchy, so hiding
        // popups hides both.
        popups = new GameObject("popups", typeof(RectTransform));
        popups.transform.SetParent(canvas, false);
        newGame = new GameObject("newGame", typeof(RectTransform));
        newGame.transform.SetParent(popups.transform, false);
        NewButton("yes", newGame.transform);
        NewButton("no", newGame.transform);
        gameConfig = new GameObject("gameConfig", typeof(RectTransform));
        gameConfig.transform.SetParent(popups.transform, false);
        NewButton("configyes", gameConfig.transform);

        // The manager has a plain Transform and carries the audio source that is handed to the
        // sound controller.
        manager = new GameObject("GameManager");
        audio = manager.AddComponent<AudioSource>();
    }

    private static void Build2048()
    {
        BuildCommon(out GameObject manager, out Image cellPrefab, out GameObject tilePrefab);
        // The set's tile component goes on the prefab here, with its numText pointing at the Text
        // child.
        var tile = tilePrefab.AddComponent<Game2048._2048number>();
        tile.numText = tilePrefab.transform.GetChild(0).GetComponent<Text>();
        var controller = manager.AddComponent<Game2048._2048gameController>();
        controller.objectPoolConfig.numPrefab = tile;
        // Sixteen pooled tiles, as many as the four-by-four cells Show reads.
        controller.objectPoolConfig.ammount = 16;
        controller.gamePanel = board;
        controller.cellPrefab = cellPrefab;
        manager.AddComponent<Game2048.PlayerModel>();
        manager.AddComponent<Game2048._2048playerController>();
        var sounds = manager.AddComponent<Game2048._2048audioController>();
        sounds.eff = audio;
        sounds.addScoreEff = new AudioClip { name = "addScore" };
        var view = game.transform.parent.gameObject.AddComponent<Game2048.GameView>();
        view.newGameBTN = buttons["newgame"];
        view.gameConfigBTN = buttons["config"];
        view.gameover = buttons["gameover"];
        view.newGameYes = buttons["yes"];
        view.newGameNo = buttons["no"];
        view.configYes = buttons["configyes"];
        view.gameConfig = gameConfig;
        view.newGame = newGame;
        view.game = game;
        view.popups = popups;
        // Quit is a bare GameObject outside buttons, so the host cannot click it.
        view.quitBTN = new GameObject("quit");
        view.onEff = sound;
        view.Panel = panel;
        view.setPanelColor = panelColor;
        view.setNumberColor = numberColor;
        view.durrScoreT = score;
        view.addScoreT = added;
        view.highScoreT = best;
        // Show prints round whenever it is set, so it must be null here.
        round = null;
    }

    private static void Build20482()
    {
        BuildCommon(out GameObject manager, out Image cellPrefab, out GameObject tilePrefab);
        var tile = tilePrefab.AddComponent<Game20482.NumberTile>();
        tile.numText = tilePrefab.transform.GetChild(0).GetComponent<Text>();
        var controller = manager.AddComponent<Game20482.GameController>();
        controller.objectPoolConfig.numPrefab = tile;
        controller.objectPoolConfig.ammount = 16;
        controller.gamePanel = board;
        controller.cellPrefab = cellPrefab;
        manager.AddComponent<Game20482.GameModel>();
        manager.AddComponent<Game20482.PlayerInputController>();
        var sounds = manager.AddComponent<Game20482.GameAudioController>();
        sounds.effectSource = audio;
        sounds.addScoreEff = new AudioClip { name = "addScore" };
        // Only this set has a round text, and it is handed to the view as roundT.
        round = Ui<Text>("round", game.transform.parent);
        var view = game.transform.parent.gameObject.AddComponent<Game20482._2048View>();
        view.newGameBTN = buttons["newgame"];
        view.gameConfigBTN = buttons["config"];
        view.gameover = buttons["gameover"];
        view.newGameYes = buttons["yes"];
        view.newGameNo = buttons["no"];
        view.configYes = buttons["configyes"];
        view.gameConfig = gameConfig;
        view.newGame = newGame;
        view.game = game;
        view.popups = popups;
        view.quitBTN = new GameObject("quit");
        view.onEff = sound;
        view.Panel = panel;
        view.setPanelColor = panelColor;
        view.setNumberColor = numberColor;
        view.durrScoreT = score;
        view.addScoreT = added;
        view.highScoreT = best;
        view.roundT = round;
    }

    private static void BuildPlayer()
    {
        // No board is built; with isPlayer set, Show prints only PlayerMsgModel's values and Run
        // refuses sound, panel and numbers.
        isPlayer = true;
        buttons.Clear();
        var player = new GameObject("Player").AddComponent<PlayerMsgController>();
        // A root button, active from the start, whose click calls the player's experience handler.
        NewButton("experience", null).onClick.AddListener(player.OnExperienceUpButtonClick);
    }
}
