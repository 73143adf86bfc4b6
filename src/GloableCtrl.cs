/*
 * Unity component that, on start, destroys any scene object named GloableRoot and, for the first
 * instance only, loads the GloableRoot prefab and keeps the clone across scene loads. Every frame
 * it calls GameSystem's UpdateAll.
 */
using UnityEngine;
//------------------------------------------------------------------------------
public class GloableCtrl : MonoBehaviour
{
	//--------------------------------------------------------------------------
	public  static	bool	IsHaveGloableObject = false;
	//--------------------------------------------------------------------------
	private	GameObject m_kClone;
	//--------------------------------------------------------------------------
	private void Start()
	{
		GameObject go = GameObject.Find("GloableRoot");
		if (go != null)
		{
			Destroy(go);
		}
		
		// The static flag survives scene loads, so only the first GloableCtrl to start
		// instantiates the prefab and keeps it across loads.
		if (!IsHaveGloableObject)
		{
			go = Resources.Load("Prefabs/GloableRoot") as GameObject;
			m_kClone = Instantiate(go, transform.position, transform.rotation) as GameObject; 
			IsHaveGloableObject = true;
			DontDestroyOnLoad(m_kClone);
		}
	}
	//--------------------------------------------------------------------------
	private void Update()
	{
		// Each active GloableCtrl makes this call once per frame, so two of them in one scene
		// would update the game twice.
		GameSystem.GetInst().UpdateAll();
	}
}
//------------------------------------------------------------------------------
