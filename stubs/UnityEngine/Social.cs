// Stand-ins for UnityEngine.Social and UnityEngine.SocialPlatforms' ILocalUser and
// ISocialPlatform: Social passes its calls to the active platform.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> _kCallback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportScore(long _lScore, string _sBoard, Action<bool> _kCallback);
        void ReportProgress(string _sAchievement, double _dProgress, Action<bool> _kCallback);
    }
}

namespace UnityEngine
{
    public static class Social
    {
        /// <summary>
        /// Null here until set, so every call below throws; Unity instead falls back to a default
        /// platform.
        /// </summary>
        public static ISocialPlatform Active { get; set; }

        public static ILocalUser localUser
        {
            get { return Active.localUser; }
        }

        public static void ReportScore(long _lScore, string _sBoard, Action<bool> _kCallback)
        {
            Active.ReportScore(_lScore, _sBoard, _kCallback);
        }

        public static void ReportProgress(string _sAchievement, double _dProgress, Action<bool> _kCallback)
        {
            Active.ReportProgress(_sAchievement, _dProgress, _kCallback);
        }
    }
}
