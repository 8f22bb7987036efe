/*
 * Registers itself as GameState.LoadingManager in Awake. Goster and Gizle show and hide the panel,
 * and Text reads or writes its label.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingManager : MonoBehaviour
{
    public GameObject panel;
    public Text txt;

    public string Text
    {
        get { return txt.text; }
        set { txt.text = value; }
    }

    void Awake()
    {
        GameState.LoadingManager = this;
    }

    public void Goster()
    {
        panel.SetActive(true);
    }

    public void Gizle()
    {
        panel.SetActive(false);
    }
}
