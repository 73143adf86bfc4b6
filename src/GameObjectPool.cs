/*
 * Reuses instances of one prefab. A stack holds inactive objects ready for Spawn, and a list
 * tracks every object the pool created. Spawn pops a stored object or instantiates a new one, runs
 * the optional initializer only on new ones, and activates the object. UnSpawn pushes it back and
 * deactivates it. The counts, UnSpawnAll, ClearAll and ForEach all work from the full list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameObjectPool
{
    GameObject m_kPerfab;

    Stack<GameObject> m_kAvailableObjects; // 可用对象
    List<GameObject> m_kAllObjects;

    public delegate void InitializeFunc(GameObject _kObject);
    InitializeFunc m_kInitializeFunc;

    bool m_bSetActiveRecursively; // 是否递归显示子节点

    public GameObjectPool(GameObject _kPerfab, int _iInitialCapcity, InitializeFunc _kInitializeFunc, bool _bSetActiveRecursively)
    {
        m_kPerfab = _kPerfab;
        m_kInitializeFunc = _kInitializeFunc;
        m_bSetActiveRecursively = _bSetActiveRecursively;

        // A positive capacity prefills that many objects, each initialized, stored and
        // deactivated. Otherwise both collections start empty.
        if (0 < _iInitialCapcity)
        {
            m_kAvailableObjects = new Stack<GameObject>();
            m_kAllObjects = new List<GameObject>();

            GameObject kObject = null;

            for (int i = 0; i < _iInitialCapcity; ++i)
            {
                kObject = UnityEngine.Object.Instantiate(m_kPerfab, Vector3.zero, Quaternion.identity) as GameObject;

                if (null != kObject)
                {
                    m_kAllObjects.Add(kObject);

                    if (null != m_kInitializeFunc)
                    {
                        m_kInitializeFunc(kObject);
                    }

                    m_kAvailableObjects.Push(kObject);
                    SetActive(kObject, false);
                }
                else
                {
                    Debug.Log("GameObjectPool null == kObject");
                }
            }
        }
        else
        {
            m_kAvailableObjects = new Stack<GameObject>(_iInitialCapcity);
            m_kAllObjects = new List<GameObject>(_iInitialCapcity);
        }
    }

    public GameObject Spawn(Vector3 _kPosition, Quaternion _kRotation)
    {
        GameObject kObject = null;

        // The stack is last in, first out, so the most recently returned object is reused first.
        if (0 == m_kAvailableObjects.Count)
        {
            kObject = UnityEngine.Object.Instantiate(m_kPerfab, _kPosition, _kRotation) as GameObject;

            DebugUtils.Assert(null != kObject);

            if (null == kObject)
            {
                Debug.Log("Spawnnull == kObject");
                return null;
            }

            m_kAllObjects.Add(kObject);

            if (null != m_kInitializeFunc)
            {
                m_kInitializeFunc(kObject);
            }
        }
        else
        {
            kObject = m_kAvailableObjects.Pop();

            DebugUtils.Assert(null != kObject);

            if (null != kObject)
            {
                // Only reused objects need moving, because new ones were instantiated at the
                // requested position.
                kObject.transform.position = _kPosition;
                kObject.transform.rotation = _kRotation;
            }
        }

        SetActive(kObject, true);

        return kObject;
    }

    public bool UnSpawn(GameObject _kObject)
    {
        // Contains stops the same object from being stored twice, which would let two Spawn calls
        // hand out one object. A duplicate returns false, and under DEBUG the assert throws.
        if (m_kAvailableObjects.Contains(_kObject))
        {
            DebugUtils.Assert(false);
            Debug.Log("Object has UnSpawn!!!!!" + _kObject.name);
        }
        else
        {
            m_kAvailableObjects.Push(_kObject);
            SetActive(_kObject, false);
            return true;
        }

        return false;
    }

    // 激活一个gameobject
    void SetActive(GameObject _kObject, bool _bActive)
    {
        if (null == _kObject)
        {
            return;
        }

        // With recursion, every descendant is set too, not only the root.
        if (m_bSetActiveRecursively)
        {
            _kObject.SetActive(_bActive);

            for (int i = 0; i < _kObject.transform.childCount; ++i)
            {
                SetActive(_kObject.transform.GetChild(i).gameObject, _bActive);
            }
        }
        else
        {
            _kObject.SetActive(_bActive);
        }
    }

    // 预加载多个gameobject
    public void PrePopulate(int _iCount)
    {
        // Spawn reuses stored objects first, so only the shortfall is instantiated. With 2
        // available, PrePopulate(5) pops 2, creates 3, then returns all 5, which leaves 5
        // available.
        GameObject[] kObjects = new GameObject[_iCount];

        for (int i = 0; i < _iCount; ++i)
        {
            kObjects[i] = this.Spawn(Vector3.zero, Quaternion.identity);
            this.SetActive(kObjects[i], false);
        }

        for (int i = 0; i < _iCount; ++i)
        {
            this.UnSpawn(kObjects[i]);
        }
    }

    // 取消所有gameobject
    public void UnSpawnAll()
    {
        foreach (GameObject kGameObject in m_kAllObjects)
        {
            DebugUtils.Assert(null != kGameObject);

            // Only objects active in the hierarchy are returned. This skips objects already
            // stored, and it also skips an object under an inactive parent.
            if (kGameObject.activeInHierarchy)
            {
                UnSpawn(kGameObject);
            }
        }
    }

    // 清除所有gameobject
    public void ClearAll()
    {
        // Unity carries out Destroy after the current update. Both collections are emptied, so
        // both counts drop to zero.
        m_kAvailableObjects.Clear();

        foreach (GameObject kGameObject in m_kAllObjects)
        {
            if (null != kGameObject)
            {
                UnityEngine.Object.Destroy(kGameObject);
            }
        }

        m_kAllObjects.Clear();
    }

    public int GetActiveCount()
    {
        // Counts objects handed out and not yet returned. For example, 5 created with 2 stored
        // gives 3.
        return m_kAllObjects.Count - m_kAvailableObjects.Count;
    }

    public int GetAvailableCount()
    {
        return m_kAvailableObjects.Count;
    }

    public delegate void Excute(GameObject _kObject);
    
    // 执行对每个游戏对象进行操作
    public void ForEach(Excute _kExcute, bool _bActiveOnly)
    {
        foreach (GameObject kGameObject in m_kAllObjects)
        {
            // With _bActiveOnly, objects inactive in the hierarchy are skipped. A null callback
            // makes the loop do nothing.
            if (_bActiveOnly && false == kGameObject.activeInHierarchy)
            {
                continue;
            }

            if (null != _kExcute)
            {
                _kExcute(kGameObject);
            }
        }
    }


}
