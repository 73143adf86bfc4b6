/*
 * Global registry of GameObjectPools keyed by a Resources path. CreateObject gets or builds the
 * pool for a path and spawns from it. It then wires the object's PoolCtrl to return itself through
 * that pool's UnSpawn and parents the object under the scene object named "GameRoot". Clear
 * destroys every pooled object and forgets the pools, while Release only returns active objects.
 */
using UnityEngine;
using System.Collections.Generic;

//资源存储管理器

public class PoolManager : SingletonObject<PoolManager>
{
	GameObject m_GameRoot;
	Dictionary<string, GameObjectPool> m_kPools = new Dictionary<string, GameObjectPool>();
	
	public PoolManager()
	{
	}

	public void Clear()
	{
		foreach (KeyValuePair<string, GameObjectPool> it in m_kPools)
		{
			it.Value.ClearAll();
		}
		m_kPools.Clear();
	}
	
	public void Release()
	{
		foreach (KeyValuePair<string, GameObjectPool> it in m_kPools)
		{
			it.Value.UnSpawnAll();
		}
	}
	
	public GameObjectPool CreatePool(string _sName, int _iCount)
	{
		GameObjectPool kPool = null;

		//如果存在的话，直接返回
		if (!m_kPools.TryGetValue(_sName, out kPool))
		{
			GameObject kPrefab = Resources.Load(_sName) as GameObject;
			if (null == kPrefab)
			{
				Debug.Log("Resources.Load:null == kPrefab");
				return null;
			}
			
			// Pools built here always set activation recursively and have no initializer.
			kPool = new GameObjectPool(kPrefab, _iCount, null, true);
			
			if (null == kPool)
			{
				Debug.Log("CreateItem:null == kPool");
				return null;
			}
			
			m_kPools[_sName] = kPool;
		}
		
		return kPool;
	}
	
	public GameObject CreateObject(string _sName, Vector3 _kPos, Quaternion _kRotation)
	{
		GameObjectPool kPool = null;
		
		kPool = CreatePool(_sName, 0);
		
		if (null == kPool)
		{
			Debug.Log("CreatePool null : " + _sName);
			return null;
		}
		
		GameObject kObject = kPool.Spawn(_kPos, _kRotation);
		
		DebugUtils.Assert(null != kObject);
		
		if (null == kObject)
		{
			Debug.Log("CreateObject null : " + _sName);
			return null;
		}
		
		// Prefabs used here need a PoolCtrl component, or the call returns null.
		PoolCtrl kCtrl = kObject.GetComponent<PoolCtrl>();
		
		DebugUtils.Assert(null != kCtrl);
		
		if (null != kCtrl)
		{
			kCtrl.SetReleaseFunc(kPool.UnSpawn); // 设置释放资源的回调函数，相当于清除资源
			kCtrl.Initialize();
		}
		else
		{
			Debug.Log("GetComponent null : " + _sName);
			return null;
		}
				
		if (null == m_GameRoot)
		{
			m_GameRoot = GameObject.Find("GameRoot");
			
			if (null == m_GameRoot)
			{
				Debug.Log("null == m_GameRoot2");
				return null;
			}
		}

		kObject.transform.parent = m_GameRoot.transform;
		
		return kObject;
	}

	public override void Update()
	{
	}
}
