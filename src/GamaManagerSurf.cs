/*
 * Runs the surf game mode. On Start it registers itself as GameState.GameManager, places the
 * player at the chosen map's start transform, activates only that map, and then sets
 * ParticleKarlar and the skybox. Collision, fall and level-complete events are forwarded to the
 * global manager held in GameState.gameManagerSingle. A fall or a completed level sets
 * playerDustu, and after that StartGame no longer repositions the player or switches maps.
 */
using UnityEngine;
using UnityEngine.UI;
using System;


public class GamaManagerSurf : MonoBehaviour, IGameManager 
{
    public Transform[] SurfBaslangiclar;
    public GameObject[] SurfHaritalar;
    public HaritaBilgi haritaBilgiPrefab;


    /* ======== Private =======*/
    private GameManager gm;
    /// <summary>
    /// Set by Olay_OyuncuDustu and never cleared here, so once it is true, StartGame leaves the map
    /// and player position as they are.
    /// </summary>
    private bool playerDustu;



    private void Awake()
    {
        GameManagerHelpers.EditordenBaslatmaFixi();
    }


    void Start()
    { 
        // Must run before StartGame, because the code reached from StartGame uses gm.
        Baglantilar();
        StartGame();
    }



    public void StartGame()
    {
        if (!playerDustu)
        {
            baslangicAyarlama();
        }
        GameState.gameManagerSingle.StartGame();

        SkyBoxAyarla();

        GameState.gameManagerSingle.baslangiclarlGizle();

    }


    void Baglantilar()
    {
        GameState.GameManager = this;
        gm = GameState.gameManagerSingle;

        if (gm == null)
        {
            UnityEngine.Debug.LogError("GameManagerSurf couldn't find global GameManager");
        }
    }


    public void baslangicAyarlama()
    {
        if (playerDustu || GameState.mapIdx == -1)
        {
            if (GameState.randomMap || GameState.mapIdx == -1)
            {
                print($"@@@len: {haritaBilgiPrefab.SurfHaritaSkybox.Length}");
                print($"GameState.OyunMode == OyunMode.Surf");
                // The upper bound of Random.Range is exclusive, so a length of 12 yields 0 to 11.
                // SurfBaslangiclar and SurfHaritalar need at least that many entries.
                GameState.mapIdx = UnityEngine.Random.Range(0, haritaBilgiPrefab.SurfHaritaSkybox.Length);
                print($"GameState.mapIdx: {GameState.mapIdx}");
            }
        }

        int mapIdx = GameState.mapIdx;
        gm.m_player.gameObject.transform.position = SurfBaslangiclar[mapIdx].position;
        gm.m_player.gameObject.transform.rotation = SurfBaslangiclar[mapIdx].rotation;

        // Hides every map first, so only the selected one stays active.
        foreach (var harit in SurfHaritalar)
        {
            harit.SetActive(false);
        }
        SurfHaritalar[mapIdx].SetActive(true);
        GameState.MPManager.MapChanged();
    }


    public void SkyBoxAyarla()
    {
        int mapIdx = GameState.mapIdx;
        // Only map index 10 turns ParticleKarlar off; every other index turns it on.
        if (mapIdx == 10)
        {
            gm.ParticleKarlar.SetActive(false);
        }
        else
        {
            gm.ParticleKarlar.SetActive(true);
        }

        gm.SurfSkyboxAyarla(GameState.mapIdx);
    }



    /*Olay Hadiseler*/
    /*Olay Hadiseler*/
    /*Olay Hadiseler*/
    /*Olay Hadiseler*/

    public void Olay_CarpismaSkorKutusu(System.Object gonderen, System.Object veri)
    {
        gm.Olay_CarpismaSkorKutusu(gonderen, veri);
    }

    public void Olay_CarpismaZiplamaKutusu(System.Object gonderen, System.Object veri)
    {
        gm.Olay_CarpismaZiplamaKutusu(gonderen, veri);
    }
    public void Olay_OyuncuDustu(System.Object gonderen, System.Object veri)
    {
        playerDustu = true;
        gm.Olay_OyuncuDustu(gonderen, veri);
    }
    public void Olay_LevelTamamlandi(System.Object gonderen, System.Object veri)
    {
        gm.Olay_LevelTamamlandi(gonderen, veri);

        // Reuses the fall handler, so completing a level also sets playerDustu.
        Olay_OyuncuDustu(null, null);
    }
}
