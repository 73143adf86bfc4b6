/*
 * Component on pooled objects that returns its object to the pool through a release callback. The
 * release happens either at once or after a countdown ticked by Update.
 */
using UnityEngine;

//资源存储池

public class PoolCtrl : MonoBehaviour
{
	public delegate bool ReleaseFunc(GameObject _kGameObject);
	ReleaseFunc m_kReleaseFunc;

	protected bool m_bInitialized;
	protected float m_fReleaseTime;

	private void Awake()
	{
	}

	public void SetReleaseFunc(ReleaseFunc _kReleaseFunc)
	{
		m_kReleaseFunc = _kReleaseFunc;
	}

	public bool IsInitialized()
	{
		return m_bInitialized;
	}

	public virtual void Initialize()
	{
		m_bInitialized = true;
		m_fReleaseTime = 0.0f;
	} 

	public virtual void Release()
	{
		// The callback fires only while the object is initialized, and the flag is then cleared,
		// so repeated Release calls return the object only once.
		if (m_bInitialized)
		{
            if (null != m_kReleaseFunc)
            {
                m_kReleaseFunc(this.gameObject);
            }
		}

		m_bInitialized = false;
		m_fReleaseTime = 0.0f;
	}

	public virtual void Release(float _fReleaseTime)
	{
		m_fReleaseTime = _fReleaseTime;

		//如果立刻释放的话，执行释放即可
		if (0.0f == m_fReleaseTime)
		{
			Release();
		}
	}

	public virtual bool Update()
	{
        // While the game is paused, the countdown stays frozen.
        if (GameSystem.GetInst().IsPause())
        {
            return false;
        }

        if (0 < m_fReleaseTime)
        {
            m_fReleaseTime -= Time.deltaTime;

            if (0 >= m_fReleaseTime)
            {
                m_fReleaseTime = 0;
                Release();
            }
        }

		return true;
	}	
}
