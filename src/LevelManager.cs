/*
 * Normalizes a level name and, if it differs from the loaded one, reloads the active scene and
 * adds that level on top; Start applies Network.activeLevel.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;

public class LevelManager : MonoBehaviour
{
    private Network net;

    public static string loadedLevel;

    void Start()
    {
        net = FindObjectOfType<Network>();
        LoadLevel(Network.activeLevel);

    }


    public void LoadLevel(string sceneName)
    {
        try
        {
            sceneName = CheckSceneName(sceneName, 3);


            if (sceneName != loadedLevel)
            {
                Network.i.socket.Close();
                loadedLevel = sceneName;

                // A single-mode reload unloads the previously added level first.
                SceneManager.LoadScene(SceneManager.GetActiveScene().name);
                Debug.LogWarning("SceneManager.LoadScene(SceneManager.GetActiveScene().name);");

                SceneManager.LoadScene(sceneName, LoadSceneMode.Additive);
                Debug.LogWarning("SceneManager.LoadScene(sceneName, LoadSceneMode.Additive);");
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e.ToString());
        }
    }

    public static string CheckSceneName(string lvl, int mod)
    {
        int lvlint = 0;
        // Strips every lowercase l; non-numeric input yields l1.
        lvl = lvl.Replace("l", string.Empty);

        if (!int.TryParse(lvl, out lvlint))
        {
            return "l1";
        }

        // With mod 3, "l5" gives ((5-1)%3)+1 = 2, so "l2"; "l0" gives 0, bumped to 1 below.
        int grid = ((lvlint - 1) % mod) + 1;

        if (grid == 0)
            grid++;



        return "l" + grid;

    }


}
