using UnityEngine;

/// <summary>
/// The global manager: keeps the respawn point, the score and the level timer for whichever game
/// mode manager is in play.
/// </summary>
public class GameManager : MonoBehaviour
{
    public GameObject m_player;
    public GameObject ParticleKarlar;
    public ScoreManager sm;
    public HaritaBilgi haritaBilgi;
    public GameObject[] baslangicIsaretleri;
    public float ziplamaYuksekligi = 5;

    Vector3 dogmaPos;
    Quaternion dogmaRot;
    float baslamaZamani;

    void Awake()
    {
        GameState.gameManagerSingle = this;
    }

    public void StartGame()
    {
        // Wherever the mode manager placed the player is where a fall brings it back.
        dogmaPos = m_player.transform.position;
        dogmaRot = m_player.transform.rotation;
        sm.Score = 0;
        baslamaZamani = Time.time;
    }

    public void baslangiclarlGizle()
    {
        foreach (GameObject isaret in baslangicIsaretleri)
        {
            isaret.SetActive(false);
        }
    }

    public void SurfSkyboxAyarla(int i)
    {
        RenderSettings.skybox = haritaBilgi.SurfHaritaSkybox[i];
    }

    public void Olay_CarpismaSkorKutusu(object gonderen, object veri)
    {
        sm.Score++;
    }

    public void Olay_CarpismaZiplamaKutusu(object gonderen, object veri)
    {
        m_player.transform.position = m_player.transform.position + Vector3.up * ziplamaYuksekligi;
    }

    public void Olay_OyuncuDustu(object gonderen, object veri)
    {
        m_player.transform.position = dogmaPos;
        m_player.transform.rotation = dogmaRot;
        GameState.GameManager.StartGame();
    }

    public void Olay_LevelTamamlandi(object gonderen, object veri)
    {
        int score = sm.Score;
        GameState.ServerScore += score;
        if (Network.i)
        {
            Network.i.SendLevelComplete(Prefs.ServerNick, score, Time.time - baslamaZamani);
        }
    }
}
