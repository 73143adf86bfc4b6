/*
 * Singleton over Unity's Social API backed by Google Play Games. Active activates the platform
 * once, and SignIn starts authentication only after activation. If SignIn runs while inactive, it
 * just activates, so a second call is needed. The flag set by the authentication callback gates
 * leaderboard, score and achievement calls, and each of those calls ignores its result.
 */
using UnityEngine;
public class SocialCtrl : SingletonObject<SocialCtrl>
{
	//--------------------------------------------------------------------------
	private bool m_bSignIn = false;
	private bool	m_bActived = false;
	/// <summary>
	/// Starts negative so the first SignIn may try. Each attempt sets it to Time.time, which is
	/// never negative, so later calls make no further attempt even if the first failed.
	/// </summary>
	private float m_fSignedTime = -10.0f;
	//--------------------------------------------------------------------
	public void Active()
	{
		if (!m_bActived)
		{
			Debug.Log("SocialCtrl.Active()-------------------------->");
			m_bActived = true;
			GooglePlayGames.PlayGamesPlatform.Activate();
		}
	}
	//--------------------------------------------------------------------
	public void SignIn()
	{
		if (m_bActived)
		{
			if (!m_bSignIn && m_fSignedTime < 0)
			{
				Debug.Log("SocialCtrl.SignIn()-------------------------->");
				m_fSignedTime = Time.time;
				// Authentication is asynchronous: m_bSignIn changes only when this callback runs
				// with the result.
				Social.localUser.Authenticate((bool success) => 
				{
					m_bSignIn = success;
					DebugUtils.Assert(Social.localUser.authenticated == m_bSignIn);
				});
			}
		}
		else
		{
			Active();
		}
	}
	//--------------------------------------------------------------------
	public void SignOut()
	{
		if (m_bSignIn)
		{
			Debug.Log("SocialCtrl.SignOut()-------------------------->");
			// The flag is cleared before the platform sign-out, which blocks the gated calls from
			// then on.
			m_bSignIn = false;
			((GooglePlayGames.PlayGamesPlatform)Social.Active).SignOut();
		}
	}
	//--------------------------------------------------------------------
	public void ShowLeaderboard()
	{
		// Without a successful sign-in, the leaderboard button does nothing.
		if (m_bSignIn)
		{
			Debug.Log("Social.ShowLeaderboardUI()");
			(Social.Active as GooglePlayGames.PlayGamesPlatform).ShowLeaderboardUI("LEADERBOARD_ID_PLACEHOLDER");
		}
	}
	//--------------------------------------------------------------------
	public void ReportScore(int _iScore)
	{
		if (m_bSignIn)
		{
			Debug.Log("SocialCtrl.ReportScore()-------------------------->" + _iScore.ToString());
			// The report's success result is discarded.
			Social.ReportScore(_iScore, "LEADERBOARD_ID_PLACEHOLDER", (bool success) => 
			                         {
			});
		}
	}
	//--------------------------------------------------------------------
	public void ReportProgress(string _sKey, int _iStep)
	{
		if (m_bSignIn)
		{
		    Debug.Log("SocialCtrl.IncrementAchievement()-------------------------->");
			Social.ReportProgress(_sKey, _iStep, (bool success) =>
       		{
			
			});
		}
	}
	//--------------------------------------------------------------------
	public void IncrementAchievement(string _sKey, int _iStep)
	{
		if (m_bSignIn)
		{
		    Debug.Log("SocialCtrl.IncrementAchievement()-------------------------->");
			(Social.Active as GooglePlayGames.PlayGamesPlatform).IncrementAchievement(_sKey, _iStep, (bool success) =>
       		{
			
			});
		}
	}
	//--------------------------------------------------------------------------
}
//------------------------------------------------------------------------------
