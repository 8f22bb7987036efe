using System;
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using UnityEngine;

/// <summary>
/// Signs in to the social network and keeps the friends' score table, best first.
/// </summary>
public class FacebookManager : MonoBehaviour
{
    public bool showGui = true;
    public List<FBKisi> FBArkadaslar = new List<FBKisi>();
    // Place of the player's stored best score among FBArkadaslar.
    public int FbSkorSira;

    void Awake()
    {
        if (GameState.FB)
        {
            Destroy(gameObject);
            return;
        }
        GameState.FB = this;
        DontDestroyOnLoad(gameObject);
        // Filled before any Start, so score panels find the table.
        if (FB.IsLoggedIn)
        {
            GirisYapildi(null);
        }
    }

    void OnGUI()
    {
        if (showGui && !FB.IsLoggedIn && GUI.Button(new Rect(10, 10, 200, 60), "Facebook Login"))
        {
            FB.LogInWithReadPermissions(new List<string> { "public_profile", "user_friends" }, GirisYapildi);
        }
    }

    void GirisYapildi(ILoginResult result)
    {
        QueryScores();
        GetScore();
    }

    public void QueryScores()
    {
        FB.API("/app/scores", HttpMethod.GET, SkorlarAlindi);
    }

    void SkorlarAlindi(IGraphResult result)
    {
        if (result.Error != null)
        {
            Debug.LogWarning("FB skorlar alinamadi: " + result.Error);
            return;
        }
        List<FBKisi> kisiler = new List<FBKisi>();
        foreach (object item in (List<object>)result.ResultDictionary["data"])
        {
            Dictionary<string, object> satir = (Dictionary<string, object>)item;
            Dictionary<string, object> user = (Dictionary<string, object>)satir["user"];
            FBKisi kisi = new FBKisi();
            kisi.id = user["id"].ToString();
            kisi.isim = user["name"].ToString();
            kisi.score = Convert.ToInt32(satir["score"]);
            kisi.scoreStr = kisi.score.ToString();
            // No picture is fetched: a blank avatar stands in.
            kisi.avatar = new Sprite { name = kisi.id };
            kisiler.Add(kisi);
        }
        FBArkadaslar = kisiler.OrderByDescending(k => k.score).ToList();
    }

    public void GetScore()
    {
        FB.API("/me/scores", HttpMethod.GET, SkorumAlindi);
    }

    void SkorumAlindi(IGraphResult result)
    {
        if (result.Error != null)
        {
            Debug.LogWarning("FB skorum alinamadi: " + result.Error);
            return;
        }
        List<object> data = (List<object>)result.ResultDictionary["data"];
        int enIyi = data.Count > 0 ? Convert.ToInt32(((Dictionary<string, object>)data[0])["score"]) : 0;
        FbSkorSira = SiraBelirle(enIyi);
    }

    /// <summary>
    /// The 1-based place the score would take among the friends.
    /// </summary>
    public int SiraBelirle(int score)
    {
        return FBArkadaslar.Count(k => k.score > score) + 1;
    }
}
