/*
 * Routes the attached Button's click and the Escape key into one shared LoadScene. Whichever fires
 * first clears b_holdDown, so every later click or key press is ignored.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Home button and Escape both load elrivex_Home once, after the click sound plays.
/// </summary>
public class elrivexButtonHome : MonoBehaviour
{
    private AudioSource cur_audio;
    private Button cur_Button;
    private bool b_holdDown = true;

    void Start()
    {
        cur_Button = GetComponent<Button>();
        cur_Button.onClick.AddListener(BackScene);
        cur_audio = GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {
        if (b_holdDown && Input.GetKeyDown(KeyCode.Escape))
        {
            b_holdDown = false;
            LoadScene();
        }
    }

    /// <summary>
    /// Removes only the click listeners; Escape still reaches LoadScene through Update.
    /// </summary>
    public void RemoveListenerFun()
    {
        cur_Button.onClick.RemoveAllListeners();
    }

    private void BackScene()
    {
        if (b_holdDown)
        {
            b_holdDown = false;
            LoadScene();
        }
    }

    private void LoadScene()
    {
        if (cur_audio != null)
        {
            cur_audio.Play();
        }
        // The delay equals the click clip's length; for example, a 0.3 s clip holds the load back
        // 0.3 s. With no AudioSource or no clip, the load is requested with zero wait.
        float waitTime = (cur_audio != null && cur_audio.clip != null) ? cur_audio.clip.length : 0f;
        StartCoroutine(elrivexGameManager.getInstance().LoadSceneAsync("elrivex_Home", waitTime));
    }
}
