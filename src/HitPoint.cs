/*
 * Each GUI pass draws a health bar at the object's transform x and y: a full black texture, then a
 * red one overlaid, its width scaled by HP.
 */
using UnityEngine;
public class HitPoint : MonoBehaviour
{
    public float PosX, PosY;
    public Texture2D BloodRed, BloodBlack;
    public int HP = 100;
    private void Awake()
    {
        PosX = this.transform.position.x;
        PosY = this.transform.position.y;
    }
    void OnGUI()
    {
        PosX = this.transform.position.x;
        PosY = this.transform.position.y;
        Debug.Log("X" + this.transform.position.x);
        Debug.Log("Y" + this.transform.position.y);
        // Integer math, multiplied before dividing: a 200-pixel texture at HP 45 gives 9000 / 100
        // = 90.
        int w = (BloodRed.width * HP) / 100;
        GUI.DrawTexture(new Rect(PosX, PosY, BloodBlack.width, BloodBlack.height), BloodBlack);
        GUI.DrawTexture(new Rect(PosX, PosY, w, BloodRed.height), BloodRed);
    }
}
