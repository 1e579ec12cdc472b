/*
 * Loads the named scene unless static nextScene is set; that override wins and is then cleared, so
 * it applies to one call only.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Navigator : MonoBehaviour {
    public static string nextScene = string.Empty;

    public void NavTo(string sceneName)
    {
        if (nextScene.Equals(string.Empty))
        {
            SceneManager.LoadScene(sceneName);
        }
        else
        {
            SceneManager.LoadScene(nextScene);
            nextScene = string.Empty;
        }

    }
}
