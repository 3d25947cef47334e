/*
 * Wraps SceneManager.LoadSceneAsync so that callers can choose whether the scene activates by
 * itself once loaded, or waits until they set allowSceneActivation.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneLoader : SceneManager
{
    public SceneLoader() { }

    // AsyncOperation allowSceneActivation阻止加载. 
    public static AsyncOperation LoadSceneAsync(string sceneName, bool autoActivate = true)
    {
        AsyncOperation asyncOperation = SceneManager.LoadSceneAsync(sceneName);
        // Passing false keeps progress at 0.9 until the caller sets this flag to true.
        asyncOperation.allowSceneActivation = autoActivate; //立即跳 
        return asyncOperation;
    }
}
