using System;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// The play scene as the engine would load it, and the frames and mouse that the engine would feed it.
/// Art is missing: sprites, texts and clips are blank placeholders.
/// </summary>
public static class PlayScene
{
    public const float Step = 1 / 30f;
    public static GridManager grid;

    public static void Build()
    {
        Engine.Clear();
        GameObject camera = new GameObject("Main Camera");
        camera.AddComponent<Camera>().orthographicSize = 7;
        camera.transform.localPosition = new Vector3(3, 4.5f, -10);

        GameObject template = new GameObject("Cell");
        template.SetActive(false);
        template.AddComponent<SpriteRenderer>();
        template.AddComponent<BoxCollider2D>();
        Cell cell = template.AddComponent<Cell>();
        cell.colors = new Color[10];
        for (int i = 0; i < 10; i++)
        {
            cell.colors[i] = new Color(i / 10f, 0.5f, 1 - i / 10f);
        }
        cell.num = Child(template, "Num").AddComponent<TextMesh>();
        cell.line = Child(template, "Line").AddComponent<SpriteRenderer>();

        grid = new GameObject("Grid").AddComponent<GridManager>();
        grid.CellPrefab = template;
        grid.showResult = Object.Instantiate(template).GetComponent<Cell>();
        grid.showResult.gameObject.name = "Result";
        grid.showResult.transform.localPosition = new Vector3(3, 9.5f);
        grid.strTexts = new string[] { "Good", "Great", "Excellent" };
        grid.rewardText = new GameObject("RewardText").AddComponent<Text>();
        grid.curScoreText = new GameObject("CurScoreText").AddComponent<Text>();
        grid.bestScoreText = new GameObject("BestScoreText").AddComponent<Text>();
        new GameObject("PlayPage").AddComponent<PlayPageManager>().gridManager = grid;

        AudioManager audio = new GameObject("AudioManager").AddComponent<AudioManager>();
        audio.audioSource = audio.gameObject.AddComponent<AudioSource>();
        audio.clips = new AudioClip[14];
        for (int i = 0; i < 14; i++)
        {
            audio.clips[i] = new AudioClip { name = i < 12 ? (i + 1).ToString() : i == 12 ? "UIClick" : "MakeLine" };
        }
        new GameObject("PluginManager").AddComponent<PluginManager>();
        Run(1.5f);
    }

    static GameObject Child(GameObject parent, string name)
    {
        GameObject g = new GameObject(name);
        g.transform.SetParent(parent.transform);
        return g;
    }

    public static void Run(float seconds)
    {
        for (int i = 0; i < seconds / Step; i++)
        {
            Engine.Frame(Step);
        }
    }

    /// <summary>
    /// A chain "c,r c,r ...", pause, or a button of the open popup; false when it is none of these.
    /// </summary>
    public static bool Command(string line)
    {
        BasePopUp popup = Object.FindObjectOfType<BasePopUp>();
        string button = Array.IndexOf(new string[] { "new", "more", "rate", "close" }, line) switch { 0 => "NewGame", 1 => "MoreGame", 2 => "RateUs", 3 => "Close", _ => null };
        if (line == "pause")
        {
            grid.ShowGamePause();
        }
        else if (button != null && popup)
        {
            popup.SendMessage(button);
        }
        else if (!Drag(line))
        {
            return false;
        }
        Run(1.5f);
        return true;
    }

    /// <summary>
    /// Presses the mouse over the first cell, moves it over each next cell a frame at a time, and releases it.
    /// </summary>
    public static bool Drag(string line)
    {
        string[] points = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        Cell[] chain = new Cell[points.Length];
        for (int i = 0; i < points.Length; i++)
        {
            string[] p = points[i].Split(',');
            chain[i] = p.Length == 2 && int.TryParse(p[0], out int c) && int.TryParse(p[1], out int r) ? At(c, r) : null;
            if (!chain[i])
            {
                return false;
            }
        }
        if (chain.Length == 0)
        {
            return false;
        }
        // Shows only the reward of this drag.
        grid.rewardText.text = null;
        for (int i = 0; i <= chain.Length; i++)
        {
            Input.mouseHeld = i < chain.Length;
            if (Input.mouseHeld)
            {
                Input.mousePosition = Camera.main.WorldToScreenPoint(chain[i].transform.position);
            }
            Engine.Frame(Step);
        }
        return true;
    }

    /// <summary>
    /// The tile at column c and row r (0,0 at the bottom left), or null.
    /// </summary>
    public static Cell At(int c, int r)
    {
        for (int i = 0; i < grid.transform.childCount; i++)
        {
            Cell cell = grid.transform.GetChild(i).GetComponent<Cell>();
            if (cell && cell.gameObject.activeInHierarchy && cell.column == c && cell.row == r)
            {
                return cell;
            }
        }
        return null;
    }

    public static string Screen()
    {
        StringBuilder s = new StringBuilder();
        for (int r = 4; r >= 0; r--)
        {
            for (int c = 0; c < 5; c++)
            {
                s.Append((At(c, r)?.num.text ?? ".").PadLeft(6));
            }
            s.AppendLine();
        }
        s.AppendLine("Score " + grid.curScoreText.text + "  Best " + grid.bestScoreText.text);
        if (!string.IsNullOrEmpty(grid.rewardText.text))
        {
            s.AppendLine("Reward: " + grid.rewardText.text);
        }
        BasePopUp popup = Object.FindObjectOfType<BasePopUp>();
        if (popup)
        {
            s.AppendLine(popup.gameObject.name + ": new, more, rate, close");
        }
        return s.ToString();
    }
}
