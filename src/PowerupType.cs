using UnityEngine;

/// <summary>
/// A tile's power-up. PT_NONE and PT_NORMAL are both 0, a tile without one; the others follow
/// PowerupExcute's switch and PowerupCtrl's price table.
/// </summary>
public enum PowerupType
{
    PT_NONE = 0,
    PT_NORMAL = 0,
    PT_BOMB_I = 1,
    PT_BOMB_II,
    PT_LASER_I,
    PT_LASER_II,
    PT_COLOR_BURST_I,
    PT_COLOR_BURST_II,
    PT_COLOR_PAINT_I,
    PT_COLOR_PAINT_II,
    PT_COMBO_RATE,
    PT_ADD_TIME,
}
