// Stand-in for Google Play Games' PlayGamesPlatform, a sign-in service that can't be had here:
// Activate makes it Social.Active, its local user signs in at once, and every call writes what it
// was given with Debug.Log and answers true.
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        class LocalUser : ILocalUser
        {
            public bool authenticated { get; set; }

            public void Authenticate(Action<bool> _kCallback)
            {
                authenticated = true;
                Debug.Log("PlayGames: signed in");
                _kCallback(true);
            }
        }

        LocalUser m_kLocalUser = new LocalUser();

        public ILocalUser localUser
        {
            get { return m_kLocalUser; }
        }

        public static PlayGamesPlatform Activate()
        {
            PlayGamesPlatform kPlatform = new PlayGamesPlatform();
            Social.Active = kPlatform;
            return kPlatform;
        }

        public void SignOut()
        {
            m_kLocalUser.authenticated = false;
            Debug.Log("PlayGames: signed out");
        }

        public void ShowLeaderboardUI(string _sBoard)
        {
            Debug.Log("PlayGames: ShowLeaderboardUI " + _sBoard);
        }

        public void ReportScore(long _lScore, string _sBoard, Action<bool> _kCallback)
        {
            Debug.Log("PlayGames: ReportScore " + _lScore + " " + _sBoard);
            _kCallback(true);
        }

        public void ReportProgress(string _sAchievement, double _dProgress, Action<bool> _kCallback)
        {
            Debug.Log("PlayGames: ReportProgress " + _sAchievement + " " + _dProgress);
            _kCallback(true);
        }

        public void IncrementAchievement(string _sAchievement, int _iSteps, Action<bool> _kCallback)
        {
            Debug.Log("PlayGames: IncrementAchievement " + _sAchievement + " " + _iSteps);
            _kCallback(true);
        }
    }
}
