/*
 * The console host: builds the named scene, plays it from commands typed one a line and prints
 * what the screen shows after each.
 */
using System;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Drives a game scene from the console: Main has Scenes build the named scene, then carries out
/// one command a line until input ends or the game quits, printing the picture after each. Run
/// turns each command either into a mouse drag through Drag or into a change to the UI objects kept
/// in Scenes' static fields. Time passes only through Frames, in fixed 0.02 second steps of
/// EngineLoop.
/// </summary>
public static class Program
{
    public const float FrameTime = 0.02f;

    public static int Main(string[] args)
    {
        // Bad usage exits with 2 before anything is built.
        if (args.Length != 1 || (args[0] != "2048" && args[0] != "20482" && args[0] != "player"))
        {
            Console.Error.WriteLine("usage: example 2048|20482|player");
            return 2;
        }
        Scenes.RegisterAll();
        SceneManager.LoadScene(args[0]);
        // Two frames let the new scene's behaviours start before the first picture is printed.
        Frames(2);
        Console.Write(Show());
        string line;
        // The quit flag is checked before reading, so nothing more is read once game code has
        // called Application.Quit.
        while (!Application.quitRequested && (line = Console.ReadLine()) != null)
        {
            string error = Run(line.Trim());
            if (error != null) Console.WriteLine(error);
            if (!Application.quitRequested) Console.Write(Show());
        }
        return 0;
    }

    public static void Frames(int count)
    {
        for (int i = 0; i < count; i++) EngineLoop.Frame(FrameTime);
    }

    /// <summary>Carries out one command and lets two frames pass; returns an error or null.</summary>
    public static string Run(string command)
    {
        string[] words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // arg is everything after the first space, trimmed, or null for a bare word.
        string arg = words.Length > 1 ? command.Substring(command.IndexOf(' ') + 1).Trim() : null;
        switch (words.Length > 0 ? words[0] : "")
        {
            case "left": Swipe(-150, 0); break;
            case "right": Swipe(150, 0); break;
            case "up": Swipe(0, 150); break;
            case "down": Swipe(0, -150); break;
            case "click":
                // A name never registered, or a button hidden by itself or a parent, such as yes
                // while the new-game dialog is closed, gives an error and no frame passes.
                if (arg == null || !Scenes.buttons.TryGetValue(arg, out Button button) || !button.gameObject.activeInHierarchy)
                {
                    return "no button shown: " + arg;
                }
                button.onClick.Invoke();
                break;
            // When a guard fails, as in the player scene or with a bad argument, the command falls
            // to default and is reported as unknown.
            case "sound" when !Scenes.isPlayer && (arg == "on" || arg == "off"):
                Scenes.sound.isOn = arg == "on";
                break;
            case "panel" when !Scenes.isPlayer && int.TryParse(arg, out int p) && p >= 0 && p < Scenes.PanelColors:
                Scenes.panelColor.value = p;
                break;
            case "numbers" when !Scenes.isPlayer && int.TryParse(arg, out int n) && n >= 0 && n < 4:
                Scenes.numberColor.value = n;
                break;
            // Runs ceil(s / 0.02) frames, so wait 0.05 gives 2.5 and then 3 frames, and skips the
            // two frames that other commands add.
            case "wait" when float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float s) && s >= 0:
                Frames((int)Math.Ceiling(s / FrameTime));
                return null;
            default:
                return "unknown command: " + command;
        }
        Frames(2);
        return null;
    }

    /// <summary>A mouse drag over the board: press at its centre, a frame, release at the offset.</summary>
    private static void Swipe(float x, float y)
    {
        Drag(Vector3.zero, new Vector3(x, y, 0));
    }

    /// <summary>A mouse press at from, a frame, and a release at to.</summary>
    public static void Drag(Vector3 from, Vector3 to)
    {
        // Each flag is set for one frame only, with a frame between, so the press at from and the
        // release at to are each seen in exactly one frame.
        Input.mousePosition = from;
        Input.mouseDown = true;
        Frames(1);
        Input.mouseDown = false;
        Frames(1);
        Input.mousePosition = to;
        Input.mouseUp = true;
        Frames(1);
        Input.mouseUp = false;
    }

    public static string Hex(Color c)
    {
        // Alpha is dropped and each channel rounds to the nearest byte: g 0.5 gives 127.5, which
        // rounds to 128, hex 80.
        return "#" + ((int)Math.Round(c.r * 255)).ToString("X2") + ((int)Math.Round(c.g * 255)).ToString("X2") + ((int)Math.Round(c.b * 255)).ToString("X2");
    }

    /// <summary>The tile in cell index, or null.</summary>
    public static Image Tile(int index)
    {
        Transform cell = Scenes.board.transform.GetChild(index);
        // A cell with no child, or with an inactive first child, counts as empty.
        return cell.childCount > 0 && cell.GetChild(0).gameObject.activeSelf ? cell.GetChild(0).GetComponent<Image>() : null;
    }

    public static string Number(int index)
    {
        Image tile = Tile(index);
        return tile == null ? "." : tile.transform.GetChild(0).GetComponent<Text>().text;
    }

    public static string Show()
    {
        var text = new StringBuilder();
        if (Scenes.isPlayer)
        {
            PlayerMsgModel m = PlayerMsgModel.GetMod();
            return "level " + m.PlayerLevel + ", experience " + m.PlayerExperience + " of " + m.PlayerFullExperience + ", gold " + m.GoldNum + "\n";
        }
        for (int row = 0; row < 4; row++)
        {
            for (int col = 0; col < 4; col++)
            {
                Image tile = Tile(row * 4 + col);
                // Each cell is padded to 14 characters: a dot when empty, otherwise the number
                // followed by the tile's colour.
                text.Append((tile == null ? "." : Number(row * 4 + col) + Hex(tile.color)).PadRight(14));
            }
            text.Append('\n');
        }
        text.Append("score " + Scenes.score.text + ", best " + Scenes.best.text);
        if (Scenes.added.gameObject.activeSelf) text.Append(", " + Scenes.added.text);
        // round is set only in the 20482 scene.
        if (Scenes.round != null) text.Append(", " + Scenes.round.text);
        text.Append("\npanel " + Hex(Scenes.panel.color));
        if (Scenes.newGame.activeInHierarchy) text.Append(", new-game dialog");
        if (Scenes.gameConfig.activeInHierarchy) text.Append(", config dialog");
        if (Scenes.buttons["gameover"].gameObject.activeSelf) text.Append(", game over");
        return text.Append('\n').ToString();
    }
}
