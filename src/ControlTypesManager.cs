using UnityEngine;

/// <summary>
/// The on-screen control sets; only the chosen one is shown.
/// </summary>
public class ControlTypesManager : MonoBehaviour
{
    public static ControlTypesManager i;
    public GameObject[] kontroller;
    public int secili;

    void Awake()
    {
        i = this;
    }

    public void DisableAll()
    {
        foreach (GameObject kontrol in kontroller)
        {
            kontrol.SetActive(false);
        }
    }

    public void Reload()
    {
        for (int k = 0; k < kontroller.Length; k++)
        {
            kontroller[k].SetActive(k == secili);
        }
    }
}
