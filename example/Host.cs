using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// Plays Unity's part for the game: starts a scene, runs frames and passes typed commands on.
/// </summary>
public class Host
{
    readonly TextWriter m_kOut;

    public Host(TextWriter _kOut)
    {
        m_kOut = _kOut;
    }

    public void Start(string _sScene, bool _bAutoPlay)
    {
        // Reset empties the scene and prefab tables, so Register must follow it. Engine.Start
        // comes last because it builds the named scene at once and needs its builder already
        // registered.
        Engine.Reset();
        Scenes.Register(_bAutoPlay);
        Engine.Start(_sScene);
    }

    /// One command: frames N, click X Y, key NAME, tap PATH, pause, resume, show.
    public void Execute(string _sLine)
    {
        // Splits into at most two parts, so the rest of the line stays whole and a tap path may
        // contain spaces: "tap UI Root (2D)/Camera" gives "tap" and "UI Root (2D)/Camera".
        string[] sWords = _sLine.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        string sArgs = sWords.Length > 1 ? sWords[1].Trim() : string.Empty;
        switch (sWords.Length > 0 ? sWords[0] : string.Empty)
        {
            case "":
                break;
            case "frames":
                // A missing or non-numeric count throws FormatException, and zero or a negative
                // count runs no frame. The loop also stops as soon as the game quits, so later
                // frames of a long run are skipped.
                for (int i = int.Parse(sArgs); i > 0 && !Engine.Quitting; --i)
                {
                    Engine.Frame();
                }
                break;
            case "click":
                string[] sXY = sArgs.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                // "click 10" has only one number and throws IndexOutOfRangeException, which
                // Program reports.
                Input.Click(float.Parse(sXY[0]), float.Parse(sXY[1]));
                break;
            case "key":
                // An unknown key name throws ArgumentException, and the match is case-sensitive.
                Input.Press(Enum.Parse<KeyCode>(sArgs));
                break;
            case "tap":
                GameObject kButton = GameObject.Find(sArgs);
                // A path that finds no active object and an object without a listener both count
                // as no button.
                UIEventListener kListener = null != kButton ? kButton.GetComponent<UIEventListener>() : null;
                if (null == kListener)
                {
                    m_kOut.WriteLine("no active button at " + sArgs);
                    break;
                }
                kListener.Click();
                break;
            case "pause":
                Engine.Pause(true);
                break;
            case "resume":
                Engine.Pause(false);
                break;
            case "show":
                Show();
                break;
            default:
                m_kOut.WriteLine("unknown command: " + _sLine);
                break;
        }
    }

    /// The path below the UI camera, or from the root.
    static string PathOf(GameObject _kObject)
    {
        string sPath = _kObject.name;
        // Stops below an object named "Camera", or at the root, whose name is left out.
        // GloableRoot/UI Root (2D)/Camera/MainMenu/Menu/Anchor/Play gives
        // "MainMenu/Menu/Anchor/Play", and GameRoot/Loading gives "Loading".
        for (Transform t = _kObject.transform.parent; null != t && "Camera" != t.gameObject.name && null != t.parent; t = t.parent)
        {
            sPath = t.gameObject.name + "/" + sPath;
        }
        return sPath;
    }

    void Show()
    {
        // One snapshot serves all three listings, so they agree on what is active.
        List<GameObject> lActive = Engine.Objects.Where(o => o.activeInHierarchy).ToList();
        m_kOut.WriteLine("level: " + Application.loadedLevelName);
        m_kOut.WriteLine("panels: " + string.Join(", ", lActive.Where(o => null != o.GetComponent<UIPanel>()).Select(PathOf)));
        m_kOut.WriteLine("buttons: " + string.Join(", ", lActive.Where(o => null != o.GetComponent<UIEventListener>()).Select(PathOf)));
        foreach (GameObject kObject in lActive)
        {
            UILabel kLabel = kObject.GetComponent<UILabel>();
            if (null != kLabel && kLabel.enabled)
            {
                m_kOut.WriteLine("label " + PathOf(kObject) + ": " + kLabel.text);
            }
        }
        GameObject kBar = GameObject.Find("GameRoot/Loading");
        if (null == kBar)
        {
            return;
        }
        m_kOut.WriteLine("select bar: " + kBar.transform.localScale.x.ToString("0.00"));
        // Column 0 to 5 across; z index 0 is the queued row and 1 to 13 are board rows 00 to 12.
        string[,] sBoard = new string[6, 14];
        foreach (GameObject kObject in lActive.Where(o => null != o.GetComponent<ElementCtrl>()))
        {
            // A tile at x 250, z 150 gives column round(200 / 100) = 2 and index round(120 / 60) +
            // 1 = 3, printed as "row 02". A tile at z -30 gives index 0, the queued row.
            int x = (int)Math.Round((kObject.transform.position.x - 50) / 100);
            int z = (int)Math.Round((kObject.transform.position.z - 30) / 60) + 1;
            // Tiles off the grid are dropped, and of two tiles in one cell the later one listed
            // wins.
            if (x >= 0 && x < 6 && z >= 0 && z < 14)
            {
                sBoard[x, z] = kObject.GetComponent<Renderer>().material.mainTexture.name;
            }
        }
        // Highest index first, so the queued row prints last.
        for (int z = 13; z >= 0; --z)
        {
            string sRow = z > 0 ? "row " + (z - 1).ToString("00") + ":" : "queued:";
            for (int x = 0; x < 6; ++x)
            {
                // Empty cells show ".". Names are padded to 7 characters to keep the columns
                // aligned, and TrimEnd drops the padding after the last one.
                sRow += " " + (sBoard[x, z] ?? ".").PadRight(7);
            }
            m_kOut.WriteLine(sRow.TrimEnd());
        }
    }
}
