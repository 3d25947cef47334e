/*
 * Shows one app in the scroll list: its icon, and a marker for either download or installed. Init
 * stores the app, sets the markers from isInstalled and starts LoadIcon, which reads the icon file
 * from StreamingAssets by name. A tap launches the installed app or opens its store page. The
 * markers are checked again whenever the application gains or loses focus.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class Extend_ScrollViewAppsItem : MonoBehaviour
{

    public Extend_App app;
    public Image imageIcon;              // icon图标
    public Image imageDownload;          // 下载中
    public Image imageDownloaded;        // 已下载
    public AudioClip audioClick;        // 音效

	/// <summary>
	/// 初始化
	/// </summary>
	/// <param name="app">应用</param>
    public void Init(ref Extend_App app)
    {
        Debug.Log("------------Init1-------");
        // Stored first, because the marker check and LoadIcon both read this.app.
        this.app = app;
        CheckIsDownloadAndSetImage();
        Debug.Log("------------Init2-------");
        StartCoroutine(LoadIcon());
        Debug.Log("------------Init3-------");
    }

	/// <summary>
	///是否安装,并决定显示下载还是启动
	/// </summary>
    public void CheckIsDownloadAndSetImage()
    {
        // Asks Android each time it is called; an empty packageName throws here instead of
        // returning false.
        if (app.isInstalled)
        {
            imageDownload.enabled = false;
            imageDownloaded.enabled = true;
        }
        else
        {
            imageDownload.enabled = true;
            imageDownloaded.enabled = false;
        }
    }

	/// <summary>
	///利用icon字段匹配应用名称并加载icon
	/// </summary>
	/// <returns>The icon.</returns>
    IEnumerator LoadIcon()
    {
        
        Debug.Log("-------enter LoadIcon----");
        // Only the part after the last '/' is used, so "a/b/c.png" becomes "c.png"; with no '/',
        // LastIndexOf gives -1 and the whole string is kept.
        string iconName = app.icon.Substring(app.icon.LastIndexOf('/') + 1);
        using var request = UnityWebRequestTexture.GetTexture(Extend_AppsConfig.iconPrefabPath + "/" +  iconName);
		Debug.Log("-----------" + request.url + "------------");
		yield return request.Send();
		Texture2D textureLoaded = DownloadHandlerTexture.GetContent(request);
		Sprite newSprite = Sprite.Create(textureLoaded, new Rect(0, 0, textureLoaded.width, textureLoaded.height), new Vector2(0.5f, 0.5f));
		imageIcon.sprite = newSprite;
		// The item becomes active only after its sprite has been assigned.
		this.gameObject.SetActive(true);
        if(newSprite != null)
        {
            Debug.Log("-----------create icon newSprite success ------------");
        }
    }

    /// <summary>
    /// 开启 or 下载
    /// </summary>
    public void OnButtonDown()
    {
        AudioPlayer.GetInstance().PlayAudio(this, audioClick);
        // The install state is checked again at tap time, so an app installed since the last check
        // opens directly.
        if (app.isInstalled)
        {
            app.Open();
        }
        else
        {
            app.GetFromStore();
        }
    }

    /// <summary>
    /// 拓展界面激活时 设置图片状态
    /// </summary>
    /// <param name="focus"></param>
    void OnApplicationFocus(bool focus)
    {
        // Also runs when focus returns from the store, so the download or installed marker matches
        // what was just installed.
        CheckIsDownloadAndSetImage();
    }
}
