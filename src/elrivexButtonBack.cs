using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Back button and Escape both return to elrivex_Select, saving the current scene as that lesson's
/// resume point.
/// </summary>
public class elrivexButtonBack : MonoBehaviour
{
    private AudioSource cur_audio;
    private Button cur_Button;
    private string CurSceneName;
    /// <summary>
    /// Cleared on first use so repeated taps or Escape cannot start a second load.
    /// </summary>
    private bool b_holdDown = true;

    void Start()
    {
        CurSceneName = SceneManager.GetActiveScene().name;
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
        
        if(CurSceneName != "elrivex_Scene444")
        {
            // Scene names take the form elrivex_SceneNxx; index 13 is the lesson digit N, e.g.
            // "elrivex_Scene153" gives '1'. The bonus scene is excluded.
            elrivexGameManager.getInstance().PermanentData.LsceneName[CurSceneName[13]] = CurSceneName;
            elrivexGameManager.getInstance().SavePermanentData();
        }
        // The load waits for the click sound to finish; with no clip it happens at once.
        float waitTime = (cur_audio != null && cur_audio.clip != null) ? cur_audio.clip.length : 0f;
        StartCoroutine(elrivexGameManager.getInstance().LoadSceneAsync("elrivex_Select", waitTime));
    }
}
