/*
 * Uploads a screenshot to the player's Facebook photos and can then share a link that uses it.
 * ShareScreenshotFacebook starts the ShareScreenshot coroutine after 0.1 s; the coroutine captures
 * the frame as a PNG and posts it to me/photos. ImageUploadCallback hides the loading screen and,
 * when linkidePaylas is set, asks the Graph API for the new photo's images. PhotoUrlAlindi takes
 * the first image's source URL and passes it to FB.ShareLink.
 */
using Facebook.Unity;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class ScreenshotManager : MonoBehaviour {
   bool paylasiliyor;

   public bool loadingGoster = true;
   public bool linkidePaylas = true;

   public void ShareScreenshotFacebook()
   {
      Invoke("_startCoroutineShareScreenshot",0.1f);
   }

   void _startCoroutineShareScreenshot()
   {
      // The coroutine is started by name, so this string must match the method name.
      StartCoroutine("ShareScreenshot");
   }

   void LinkPaylas(string photoUrl)
   {
      string appurl = "https://apps.example/bhoppro";
      string title = "bhop pro tests 2";
      string subtitle = "bhop pro api tests 2";

      FB.ShareLink(
         new Uri(appurl),
         title,
         subtitle,
         new Uri(photoUrl),
         linkShareCallback);
   }

   private void PhotoUrlAlindi(IGraphResult result)
   {
      print("apiGetPhotoCallback: " + result);

      // Takes the first entry of the returned images list; its "source" field is the photo's URL.
      var images = result.ResultDictionary["images"] as List<object>;
      var image = images[0] as Dictionary<string, object>;
      string photoUrl = image["source"] as string;
      LinkPaylas(photoUrl);
   }

   private void linkShareCallback(IShareResult result)
   {
      print("ImageUploadCallback: " + result);
   }

   public IEnumerator ShareScreenshot()
   {
      print("ShareScreenshot");
      // wait for graphics to render
      yield return new WaitForEndOfFrame();
      print("ShareScreenshot....");
      // create the texture
      Texture2D screenTexture = new Texture2D (Screen.width, Screen.height, TextureFormat.RGB24, true);
      screenTexture.ReadPixels (new Rect(0, 0, Screen.width, Screen.height), 0, 0);
      screenTexture.Apply ();
      
      byte[] dataToSave = screenTexture.EncodeToPNG();
      // The PNG bytes are already kept, so the texture can be destroyed at once.
      Destroy(screenTexture);
      if (loadingGoster)
      {
         GameState.LoadingManager.Text = "Uploading screenshot, please wait.";
         GameState.LoadingManager.Goster();
      }
      var wwwForm = new WWWForm();
      // Sent as multipart form data under the field name "image".
      wwwForm.AddBinaryData("image", dataToSave, "bhoppro.png");
      
      FB.API("me/photos", HttpMethod.POST, ImageUploadCallback, wwwForm);
      print("ShareScreenshot end");
   }
   
   private void ImageUploadCallback(IGraphResult result)
   {
      GameState.LoadingManager.Gizle();
      if (GameState.OyunMode == OyunMode.Showcase)
      {
         GameState.btnShareShowcase.SetActive(true);
      }
      
      print("ImageUploadCallback: " + result);

      object id;
      result.ResultDictionary.TryGetValue("id", out id);

      // Fetching the photo's images needs the id from this upload, so sharing the link must wait
      // for this callback; a failed upload has no id and shares nothing.
      if (linkidePaylas && id != null)
      {
         FB.API(string.Format("{0}?fields=album,images", id), HttpMethod.GET, PhotoUrlAlindi);
      }

      print(id);
      paylasiliyor = false;
   }
}
