// Stand-in for UnityEngine.PlayerPrefs: ints, floats and strings kept in a file, so saved values
// carry over from one run to the next as on a device. A key read as another type than it was saved
// with gives the default. The file is PlayerPrefs.Path, by default in the user's local data folder;
// as on a device, it is written on Save and when the program ends.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, object> s_kValues;
        static bool s_bDirty;
        static string s_sPath = System.IO.Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create),
            "BallBall", "PlayerPrefs.txt");

        /// Where the values are kept; setting it reads them from there.
        public static string Path
        {
            get { return s_sPath; }
            set { Save(); s_sPath = value; s_kValues = null; }
        }

        static Dictionary<string, object> Values
        {
            get
            {
                if (null == s_kValues)
                {
                    s_kValues = new Dictionary<string, object>();
                    AppDomain.CurrentDomain.ProcessExit -= OnExit;
                    AppDomain.CurrentDomain.ProcessExit += OnExit;
                    if (File.Exists(s_sPath))
                    {
                        foreach (string sLine in File.ReadAllLines(s_sPath))
                        {
                            string[] sParts = sLine.Split('\t');
                            if (3 != sParts.Length) continue;
                            string sValue = Uri.UnescapeDataString(sParts[2]);
                            switch (sParts[1])
                            {
                                case "int": s_kValues[sParts[0]] = int.Parse(sValue, CultureInfo.InvariantCulture); break;
                                case "float": s_kValues[sParts[0]] = float.Parse(sValue, CultureInfo.InvariantCulture); break;
                                default: s_kValues[sParts[0]] = sValue; break;
                            }
                        }
                    }
                }
                return s_kValues;
            }
        }

        static T Get<T>(string _sKey, T _kDefault)
        {
            object kValue;
            return Values.TryGetValue(_sKey, out kValue) && kValue is T ? (T)kValue : _kDefault;
        }

        static void Set(string _sKey, object _kValue)
        {
            Values[_sKey] = _kValue;
            s_bDirty = true;
        }

        static void OnExit(object _kSender, EventArgs _kArgs)
        {
            Save();
        }

        public static void Save()
        {
            if (!s_bDirty)
            {
                return;
            }
            s_bDirty = false;
            List<string> lLines = new List<string>();
            foreach (KeyValuePair<string, object> kPair in s_kValues)
            {
                string sType = kPair.Value is int ? "int" : (kPair.Value is float ? "float" : "string");
                string sValue = Convert.ToString(kPair.Value, CultureInfo.InvariantCulture);
                lLines.Add(kPair.Key + "\t" + sType + "\t" + Uri.EscapeDataString(sValue));
            }
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(s_sPath)));
            File.WriteAllLines(s_sPath, lLines);
        }

        public static int GetInt(string _sKey, int _iDefault = 0) { return Get(_sKey, _iDefault); }
        public static float GetFloat(string _sKey, float _fDefault = 0f) { return Get(_sKey, _fDefault); }
        public static string GetString(string _sKey, string _sDefault = "") { return Get(_sKey, _sDefault); }
        public static void SetInt(string _sKey, int _iValue) { Set(_sKey, _iValue); }
        public static void SetFloat(string _sKey, float _fValue) { Set(_sKey, _fValue); }
        public static void SetString(string _sKey, string _sValue) { Set(_sKey, _sValue); }
    }
}
