/*
 * Debug test screen: on start it makes the rigidbody kinematic and hides the Facebook manager's
 * GUI if there is one, then draws three buttons that switch rb.isKinematic off or on or refresh
 * the environment lighting.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugGameTests : MonoBehaviour
{
   public Rigidbody rb;
   public RawImage avatar;
   public Texture testTex;

   void Start()
   {
      rb.isKinematic = true;
      print("GameState.FB: " + GameState.FB);
      if (GameState.FB != null)
         GameState.FB.showGui = false;
   }

   void OnGUI()
   {
      if (GUI.Button(new Rect(40, 50, 100, 50), "rb false"))
      {
         rb.isKinematic = false;
      }

      if (GUI.Button(new Rect(40, 150, 100, 50), "rb true"))
      {
         rb.isKinematic = true;
      }

      if (GUI.Button(new Rect(40, 250, 100, 50), "gi"))
      {
         DynamicGI.UpdateEnvironment();
      }
   }
}
