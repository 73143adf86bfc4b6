// Stand-ins for UnityEngine's Time, Random, Application, Resources, Debug, Screen and GUI:
// what the game's scripts call, over the stand-in engine (Engine.cs).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        static double s_dTime;

        public static float time
        {
            get { return (float)s_dTime; }
        }

        public static float deltaTime
        {
            get { return Engine.FrameTime; }
        }

        internal static void Advance()
        {
            s_dTime += Engine.FrameTime;
        }

        internal static void Reset()
        {
            s_dTime = 0;
        }
    }

    /// One seeded generator, so a run can be repeated.
    public static class Random
    {
        static System.Random s_kGenerator = new System.Random(1);

        public static void InitState(int _iSeed)
        {
            s_kGenerator = new System.Random(_iSeed);
        }

        /// The maximum is left out.
        public static int Range(int _iMin, int _iMax)
        {
            return _iMax <= _iMin ? _iMin : s_kGenerator.Next(_iMin, _iMax);
        }

        /// Both ends included.
        public static float Range(float _fMin, float _fMax)
        {
            return _fMin + (float)s_kGenerator.NextDouble() * (_fMax - _fMin);
        }
    }

    public static class Application
    {
        public static string loadedLevelName
        {
            get { return Engine.s_sLevel; }
        }

        /// Takes effect at the end of the frame.
        public static void LoadLevel(string _sName)
        {
            Engine.s_sNextLevel = _sName;
        }

        public static void Quit()
        {
            Engine.s_bQuit = true;
        }
    }

    public static class Resources
    {
        internal static Dictionary<string, Object> s_kPrefabs = new Dictionary<string, Object>();

        /// The prefab registered under that path, or null.
        public static Object Load(string _sPath)
        {
            Object kPrefab;
            s_kPrefabs.TryGetValue(_sPath, out kPrefab);
            return kPrefab;
        }

        /// Registers a prefab: the objects that _kBuild makes get no script calls and are not found.
        public static void Add(string _sPath, Func<GameObject> _kBuild)
        {
            Engine.s_bBuildingPrefab = true;
            try
            {
                s_kPrefabs[_sPath] = _kBuild();
            }
            finally
            {
                Engine.s_bBuildingPrefab = false;
            }
        }
    }

    public static class Debug
    {
        public static void Log(object _kMessage)
        {
            Console.WriteLine(_kMessage);
        }
    }

    public static class Screen
    {
        public static int width
        {
            get { return 480; }
        }

        public static int height
        {
            get { return 640; }
        }
    }

    /// Stands in for the renderer: what is drawn in a frame is kept in Drawn until the next frame.
    public static class GUI
    {
        public struct Drawing
        {
            public Rect Position;
            public Texture Image;
            public Color Tint;
        }

        public static readonly List<Drawing> Drawn = new List<Drawing>();

        public static Color color = Color.white;

        public static void DrawTexture(Rect _kPosition, Texture _kImage)
        {
            Drawn.Add(new Drawing { Position = _kPosition, Image = _kImage, Tint = color });
        }
    }
}
