/*
 * Singleton price table indexed by power-up type. GetPowerupPrice asserts that the type is between
 * 1 and 10 and returns that entry; for example, type 5 costs 1000.
 */
using UnityEngine;
//------------------------------------------------------------------------------
public class PowerupCtrl : SingletonObject<PowerupCtrl>
{
	public int[] PowerupPrice = new int[] 
	{
		0,
		100,
		200,
		100,
		200,
		1000,
		1500,
		800,
		1200,
		500,
		500,
	};
	// 获得价格
	public int GetPowerupPrice(int _iType)
	{
		DebugUtils.Assert(_iType > 0);
		DebugUtils.Assert(_iType < 11);
		return PowerupPrice[_iType];
	}
}
//------------------------------------------------------------------------------
