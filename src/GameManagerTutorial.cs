/*
 * Runs the tutorial level. At Start it publishes itself through the static i and GameState, takes
 * the global GameManager, activates the parkour scene for lighting and places the player at the
 * start point for idxTutorial. When the player touches a tutorial trigger, the code disables
 * controls, freezes the player's rigidbody, and then either plays that trigger's clip or, for
 * index -1, shows the completion panel. Closing the video unfreezes the player and reloads
 * controls. Collision events go on to the global manager, and a fall also clears the trigger
 * guard.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Video;
using UnityEngine.UI;

public class GameManagerTutorial : MonoBehaviour, IGameManager
{
    public List<Transform> baslangiclar;
    public int idxTutorial;
    public VideoPlayer vp;
    public List<VideoClip> vc;
    public Text txtVideo;
    public GameObject vidContainer;
    public GameObject completeContainer;

    GameManager gm;
    public static GameManagerTutorial i;
    Rigidbody rb;

    void Awake()
    {
        GameManagerHelpers.EditordenBaslatmaFixi();
    }

    // Use this for initialization
    void Start()
    {
        i = this;
        vidContainer.SetActive(false);
        completeContainer.SetActive(false);
        // Order matters: Baglantilar sets gm, which StartGame needs through baslangicAyarlama to
        // move the player.
        Baglantilar();
        SkyBoxAyarla();
        StartGame();
    }

    public void OnTutorialCollusion(int tutorialIdx)
    {
        if (ControlTypesManager.i)
        {
            ControlTypesManager.i.DisableAll();
        }
        // The body stays kinematic until OnBtnCloseClicked; on the -1 completion path nothing here
        // releases it.
        rb.isKinematic = true;
        if (tutorialIdx == -1)
        {
            TutorialComplete();
        }
        else
        {
            // The stored index also picks the start point in baslangicAyarlama, so vc and
            // baslangiclar both need an entry for each trigger index used.
            idxTutorial = tutorialIdx;
            ShowTutorialVideo(tutorialIdx);
        }
        Debug.LogWarning("TutorialCollusion OnCollisionEnter " + tutorialIdx);
    }

    public void OnBtnCloseClicked()
    {
        Debug.LogWarning("OnBtnCloseClicked");
        vp.Stop();
        vidContainer.SetActive(false);
        rb.isKinematic = false;
        if (ControlTypesManager.i)
        {
            ControlTypesManager.i.Reload();
        }
    }

    private void ShowTutorialVideo(int tutorialIdx)
    {
        vidContainer.SetActive(true);
        txtVideo.text = "Tutorial " + tutorialIdx;
        vp.clip = vc[tutorialIdx];
        vp.Play();
    }

    public void OnCloseTutorial()
    {
        completeContainer.SetActive(false);
        SceneManager.LoadScene("mainmenu");

    }
    private void TutorialComplete()
    {
        Debug.LogWarning("TutorialComplete");
        completeContainer.SetActive(true);
    }

    #region IGameManager functions
    public void StartGame()
    {
        rb = GameState.playerRigidBody.GetComponent<Rigidbody>();
        baslangicAyarlama();
        GameState.gameManagerSingle.StartGame();
    }
    private void Baglantilar()
    {
        GameState.GameManager = this;
        gm = GameState.gameManagerSingle;
        if (gm == null)
        {
            Debug.LogError("GamaManagerParkour couldn't find global GameManager");
        }
    }

    //Baslangic pozisyonu ayarlama
    public void baslangicAyarlama()
    {
        // With idxTutorial 0 the player takes the position and rotation of the first start point.
        gm.m_player.transform.position = baslangiclar[idxTutorial].transform.position;
        gm.m_player.transform.rotation = baslangiclar[idxTutorial].transform.rotation;
    }

    public void SkyBoxAyarla()
    {
        SceneSkyKullan();
    }

    public void SceneSkyKullan()
    {
        // Making the ParkourMap scene active lets its render settings drive the environment
        // lighting refresh below.
        string sceneName = GameState.ParkourSceneNames[GameState.ParkourMap];

        Scene scene = SceneManager.GetSceneByName(sceneName);
        SceneManager.SetActiveScene(scene);
        DynamicGI.UpdateEnvironment();
    }

    #endregion

    public void Olay_CarpismaSkorKutusu(object gonderen, object veri)
    {
        gm.Olay_CarpismaSkorKutusu(gonderen, veri);
    }
    public void Olay_CarpismaZiplamaKutusu(object gonderen, object veri)
    {
        gm.Olay_CarpismaZiplamaKutusu(gonderen, veri);
    }

    public void Olay_OyuncuDustu(object gonderen, object veri)
    {
        // Clearing the guard lets the last touched trigger fire again after the player falls.
        TutorialCollusion.LastTrigger = null;
        gm.Olay_OyuncuDustu(gonderen, veri);
    }

    public void Olay_LevelTamamlandi(object gonderen, object veri)
    {
        gm.Olay_LevelTamamlandi(gonderen, veri);
        // A finished level is then handled like a fall, which also clears the trigger guard.
        Olay_OyuncuDustu(null, null);
    }
}
