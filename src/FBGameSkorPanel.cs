/*
 * Shows, once a second, the Facebook friend the player is chasing. ScoreManager gives the current
 * score, FacebookManager ranks it among friends, and the chosen friend's name, avatar, rank and
 * score gap are written to the UI. When the target rank changes, the "out" animation plays and
 * scores are queried again. A flag limits that to once per 5 seconds. FBKisi holds one friend's
 * fetched data.
 */
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;
using System;

public class FBGameSkorPanel : MonoBehaviour
{
   public Text txtName;
   public Text txtScore;
   public Text txtSira;
   public Image ImgFacebook;
   public ScoreManager sm;
   Animator animm;
   bool animMusaitmi = false;
   int lastSira = -1;
   public void Start()
   {
      animm = gameObject.GetComponent<Animator>();
      if(!GameState.internetConnection)
      {
         animm.gameObject.SetActive(false);
         transform.gameObject.SetActive(false);
      }
      Guncelle();
      // Guncelle has just run once; from here it runs every second after a one-second delay.
      InvokeRepeating("Guncelle", 1, 1);

      if (FB.IsLoggedIn)
      {
         animm.gameObject.SetActive(true);
         FacebookManager fb = GameState.FB;
         fb.GetScore();
      }
      else
      {
         Debug.LogWarning("FB yok. Skorpanel iptal ediliyor.");
         animm.gameObject.SetActive(false);
      }
      Invoke("animMusait", 5);
   }

   void outt()
   {
      animm.SetTrigger("out");
   }

   void animMusait()
   {
      animMusaitmi = true;
   }

   public void Guncelle()
   {
      FacebookManager fb = GameState.FB;
      if (FB.IsLoggedIn)
      {
         if (sm != null)
         {
            int anlikSkor = sm.Score;
            int sira = fb.SiraBelirle(anlikSkor); // Skorun kacinci siraya girecegi
            int hedef = sira;
            if (fb.FbSkorSira < sira)
            {
               hedef = fb.FbSkorSira;
            }

            // The target is the lower of the new rank and FbSkorSira, moved two down and clamped
            // to 0; e.g. sira 5 with FbSkorSira 3 gives hedef 3, fbIndis 1, shown as "#2".
            int fbIndis = hedef - 2;
            if (fbIndis < 0)
               fbIndis = 0;

            FBKisi hedefKisi = fb.FBArkadaslar[fbIndis];
            txtName.text = hedefKisi.isim;

            int fark = hedefKisi.score - anlikSkor;

            // Skipped on the first tick (lastSira is -1) and within 5 seconds of the last trigger.
            if (lastSira != -1 && hedef != lastSira && animMusaitmi)
            {
               fb.QueryScores();

               animm.SetTrigger("out");
               animMusaitmi = false;
               Invoke("animMusait", 5);
            }
            lastSira = hedef;

            // The gap is friend minus player: 120 against 100 shows a white "20", 120 against 130
            // shows a green "10".
            txtScore.color = fark >= 0 ? Color.white : Color.green;
            txtScore.text = System.Math.Abs(fark).ToString();
            ImgFacebook.sprite = hedefKisi.avatar;
            txtSira.text = string.Format("#{0}", fbIndis + 1);
         }
      }

   }

}

public class FBKisi
{
   public string id;

   public string avatarUrl;
   public Sprite avatar;
   public bool avatarCekildi;
   public bool avatarUrlCekildi;

   public string scoreStr;
   public int score;
   public string isim;

}
