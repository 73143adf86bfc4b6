/*
 * Registers builders rather than objects: the two prefabs under their resource paths, "Menu" as a
 * single GloableCtrl object, and "BallBall" as a camera, a game root with its loading bar, and an
 * audio object. Nothing is built until the engine loads a scene or a prefab is asked for, so
 * Register only stores the builders and captures the autoplay flag. Make, Panel, Labels and
 * Buttons nest objects by name, which gives each one the parent-relative path that GameObject.Find
 * and Host's tap command go by.
 */
using System;
using UnityEngine;

/// <summary>
/// Builds in code what the Unity project keeps as scenes and prefabs: the prefabs
/// "Prefabs/GloableRoot" and "Prefabs/BallBall/Plane", and the scenes "Menu" and "BallBall".
/// Art is blank: textures have a name and no picture.
/// </summary>
public static class Scenes
{
    public static void Register(bool _bAutoPlay)
    {
        Resources.Add("Prefabs/GloableRoot", BuildGloableRoot);
        Resources.Add("Prefabs/BallBall/Plane", BuildPlane);
        Engine.Scenes["Menu"] = () => new GameObject("GloableCtrl").AddComponent<GloableCtrl>();
        // The lambda captures the flag, so every later load of BallBall uses the value given here.
        Engine.Scenes["BallBall"] = () => BuildBallBall(_bAutoPlay);
    }

    static GameObject Make(string _sName, GameObject _kParent)
    {
        GameObject kObject = new GameObject(_sName);
        kObject.transform.parent = _kParent.transform;
        return kObject;
    }

    static GameObject Panel(string _sName, GameObject _kParent)
    {
        GameObject kPanel = Make(_sName, _kParent);
        kPanel.AddComponent<UIPanel>();
        return kPanel;
    }

    static void Labels(GameObject _kParent, params string[] _sNames)
    {
        foreach (string sName in _sNames)
        {
            // Each label starts out showing its own name.
            Make(sName, _kParent).AddComponent<UILabel>().text = sName;
        }
    }

    /// <summary>
    /// Buttons are plain named objects with no UIEventListener, so tap reports no active button at
    /// them until a listener is added, as UIEventListener.Get does.
    /// </summary>
    static void Buttons(GameObject _kParent, params string[] _sNames)
    {
        foreach (string sName in _sNames)
        {
            Make(sName, _kParent);
        }
    }

    static GameObject BuildGloableRoot()
    {
        GameObject kRoot = new GameObject("GloableRoot");
        kRoot.AddComponent<GameFlow>();
        // The chain is GloableRoot/UI Root (2D)/Camera, and Host's paths begin below this Camera.
        GameObject kCamera = Make("Camera", Make("UI Root (2D)", kRoot));
        Make("PressAgainLable", Make("Anchor", kCamera)).AddComponent<UILabel>().text = "Press again to quit";

        GameObject kAnchor = Make("Anchor", Panel("Menu", Panel("MainMenu", kCamera)));
        Buttons(kAnchor, "Play", "Leaderboard");

        GameObject kMainGame = Panel("MainGame", kCamera);
        kAnchor = Make("Anchor", Panel("Game", kMainGame));
        Buttons(kAnchor, "Pause");
        // ScoreLabel exists under both Game and GameOver, so only the path tells them apart.
        Labels(kAnchor, "ScoreLabel", "SelectTimeLabel", "AddTimeLabel", "ComboRateLabel", "GameOverLabel");
        Buttons(Make("Anchor", Panel("Pause", kMainGame)), "Resume", "Menu");
        Labels(Make("Anchor", Panel("Return", kMainGame)), "CountDownLabel");
        kAnchor = Make("Anchor", Panel("GameOver", kMainGame));
        // Play and Leaderboard appear twice; "MainMenu/Menu/Anchor/Play" and
        // "GameOver/Anchor/Play" pick one, while a bare "Play" gives whichever active match was
        // made first.
        Buttons(kAnchor, "Play", "Leaderboard");
        Labels(kAnchor, "ScoreLabel", "HistoryLabel");

        kAnchor = Make("Anchor", Panel("MessageBoxYesNo", Panel("DialogBox", kCamera)));
        // Yes and No each hold a child named Label, reached as "Yes/Label" and "No/Label".
        Labels(Make("Yes", kAnchor), "Label");
        Labels(Make("No", kAnchor), "Label");
        return kRoot;
    }

    /// One tile: textures named by type (6 is the wildcard), and a collider 10 by 10 that the
    /// tile's scale 10, 1, 6 makes 100 by 60, a board cell.
    static GameObject BuildPlane()
    {
        GameObject kPlane = new GameObject("Plane");
        kPlane.transform.localScale = new Vector3(10, 1, 6);
        ElementCtrl kElement = kPlane.AddComponent<ElementCtrl>();
        // Textures are named by their index ("0", "1", …), which are the names Host's board
        // prints.
        for (int i = 0; i < kElement.Textures.Length; ++i)
        {
            kElement.Textures[i] = Blank(i.ToString());
        }
        kElement.ClearTexture = Blank("Clear");
        kElement.ReleaseTexture = Blank("Release");
        kPlane.AddComponent<Renderer>().sharedMaterial = new Material(Shader.Find("Diffuse"));
        kPlane.AddComponent<Collider>().size = new Vector3(10, 0, 10);
        return kPlane;
    }

    static Texture2D Blank(string _sName)
    {
        // Only the name is used; no pixels are set.
        Texture2D kTexture = new Texture2D(1, 1);
        kTexture.name = _sName;
        return kTexture;
    }

    static void BuildBallBall(bool _bAutoPlay)
    {
        new GameObject("GloableCtrl").AddComponent<GloableCtrl>();
        GameObject kCamera = new GameObject("Main Camera");
        kCamera.AddComponent<Camera>();
        // Centred over the grid Host reads. Columns 0 to 5 sit at x 50 to 550, centre 300, and
        // rows 00 to 12 at z 30 to 750, centre 390.
        kCamera.transform.position = new Vector3(300, 1000, 390);

        GameObject kGameRoot = new GameObject("GameRoot");
        kGameRoot.AddComponent<BallBall>().AutoPlay = _bAutoPlay;
        // This is the object Host prints as the select bar, by its x scale.
        Make("Loading", kGameRoot).AddComponent<Renderer>().sharedMaterial = new Material(Shader.Find("Diffuse"));

        GameObject kAudio = new GameObject("Audio");
        kAudio.AddComponent<AudioSource>();
        // AudioController.AudioPlay looks clips up by these names, and any other name plays
        // nothing.
        string[] sClips = { "shoot", "clear", "clear1", "clear2", "clear3", "clear4", "clear5" };
        AudioController kController = kAudio.AddComponent<AudioController>();
        kController.Clips = Array.ConvertAll(sClips, s => new AudioClip { name = s });
    }
}
