/*
 * Forwards sound requests to the AudioController component on the scene object named "Audio",
 * which is found by name on first use. The constructor and each call retry the lookup while it is
 * still null. If the object or the component is missing, the call does nothing.
 */
using UnityEngine;

public class AuidoManager : SingletonObject<AuidoManager>
{
	GameObject m_GameRoot;
	
	public AuidoManager()
	{
		if (null == m_GameRoot)
		{
			m_GameRoot = GameObject.Find("Audio");
		}
	}
	
	public void AudioPlay(string _sName)
	{
		if (null == m_GameRoot)
		{
			m_GameRoot = GameObject.Find("Audio");
		}
		
		if (null != m_GameRoot)
		{
			AudioController kAudioController = m_GameRoot.GetComponent<AudioController>();
			
			if (null != kAudioController)
			{
				kAudioController.AudioPlay(_sName);
			}
		}
	}
	
	public void Reset()
	{
		if (null == m_GameRoot)
		{
			m_GameRoot = GameObject.Find("Audio");
		}
		
		if (null != m_GameRoot)
		{
			AudioController kAudioController = m_GameRoot.GetComponent<AudioController>();
			
			if (null != kAudioController)
			{
				kAudioController.Reset();
			}
		}
	}
};
