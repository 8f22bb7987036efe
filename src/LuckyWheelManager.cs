using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The prize wheel: each watched rewarded video grants one spin.
/// </summary>
public class LuckyWheelManager : MonoBehaviour
{
    public Text txtOdul;
    public string[] oduller = { "100", "200", "500", "1000" };
    public int hak;

    public void OdulluVideoIzlendi()
    {
        hak++;
    }

    public void On_BtnLuckyWheel()
    {
        if (hak <= 0)
        {
            return;
        }
        hak--;
        txtOdul.text = oduller[Random.Range(0, oduller.Length)];
    }
}
