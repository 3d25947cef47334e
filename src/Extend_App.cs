/*
 * Describes one promoted app (name, package, icon, url) and makes Android calls for it through
 * Unity's Java bridge. It can check whether the package is installed, launch the app, open its
 * store page, or open its url in a browser. The activity and PackageManager are looked up once and
 * cached in static fields shared by all instances. Each action throws ArgumentNullException when
 * the field it needs is empty. isInstalled turns any Java failure into false, while the other
 * three actions rethrow.
 */
using System;
using UnityEngine;

public class Extend_App
{

    public string name;
    public string packageName;
    public string icon;
    public string url;

    /// <summary>
    /// 当前activity
    /// </summary>
    private static AndroidJavaObject currentActivity = null;
    /// <summary>
    /// Shared by every instance; it is filled on the first call to GetPackageManager and reused
    /// afterwards.
    /// </summary>
    private static AndroidJavaObject packageManager;

    /// <summary>
    /// 获取packageManager
    /// </summary>
    /// <returns></returns>
    /// 
    private AndroidJavaObject GetPackageManager()
    {
        if (packageManager == null)
        {
            // This local shadows the static field, but GetCurrentActivity has already cached that
            // field.
            AndroidJavaObject currentActivity = GetCurrentActivity();
            packageManager = currentActivity.Call<AndroidJavaObject>("getPackageManager");
        }
        return packageManager;
    }

    private AndroidJavaObject GetCurrentActivity()
    {
        if (currentActivity == null)
        {
            // UnityPlayer.currentActivity is the Android activity that hosts the Unity player.
            var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        }
        return currentActivity;
    }
    /// <summary>
    /// 是否已经安装
    /// </summary>
    public bool isInstalled
    {
        get
        {
            // This check sits outside the try, so an empty package name throws to the caller
            // instead of returning false.
            if (string.IsNullOrEmpty(packageName))
                throw new ArgumentNullException();
            try
            {
                //获取PackageManager
                AndroidJavaObject manager = GetPackageManager();
                //获取GET_ACTIVITIES
                var _PackageManager = new AndroidJavaClass("android/app/ApplicationPackageManager");
                // Android's getPackageInfo throws for a package that isn't installed; the bridge
                // surfaces that as an exception, which the catch below turns into false.
                AndroidJavaObject installed = manager.Call<AndroidJavaObject>("getPackageInfo", packageName, _PackageManager.GetStatic<int>("GET_ACTIVITIES"));
                if (installed != null)
                    return true;
                return false;
            }
            catch
            {
                //catch exception if the app doesn't exist
                return false;
            }
        }

    }



    /// <summary>
    /// 开始App
    /// </summary>
    public void Open()
    {
        if (string.IsNullOrEmpty(packageName))
            throw new ArgumentNullException();
        try
        {
            //获取当前Activity
            AndroidJavaObject currentActivity = GetCurrentActivity();
            //构建Intent
            AndroidJavaObject intent = new AndroidJavaObject("android.content.Intent");
            //获取当前App的packageManager
            AndroidJavaObject manager = GetPackageManager();
            // Replaces the empty Intent built above with the package's own launch intent.
            intent = manager.Call<AndroidJavaObject>("getLaunchIntentForPackage", packageName);
            currentActivity.Call("startActivity", intent);
        }
        catch
        {
            // A bare throw rethrows the Java failure to the caller with its original stack.
            throw;
        }
    }

    /// <summary>
    /// 到商店获取App
    /// </summary>
    public void GetFromStore()
    {
        if (string.IsNullOrEmpty(packageName))
            throw new ArgumentNullException();
        try
        {
            //type:android.content.Intent android.net.Uri  
            //获取当前Activity  
            AndroidJavaObject currentActivity = GetCurrentActivity();
            var _UriClass = new AndroidJavaClass("android.net.Uri");
            AndroidJavaObject uri = _UriClass.CallStatic<AndroidJavaObject>("parse", "market://details?id=" + packageName);
            var _IntentClass = new AndroidJavaClass("android.content.Intent");
            AndroidJavaObject intent = new AndroidJavaObject("android.content.Intent",
                _IntentClass.GetStatic<string>("ACTION_VIEW"), uri);
            //Activity调用函数(获取provider)  
            currentActivity.Call("startActivity", intent);
        }
        catch
        {
            throw;
        }
    }



    /// <summary>
    /// Opens url in a browser-capable app with a VIEW intent; it throws when url is empty.
    /// </summary>
    public void GetFromUrl()
    {
        if (string.IsNullOrEmpty(url))
            throw new ArgumentNullException();

        try
        {
            //获取当前Activity  
            AndroidJavaObject currentActivity = GetCurrentActivity();
            var _UriClass = new AndroidJavaClass("android.net.Uri");
            AndroidJavaObject uri = _UriClass.CallStatic<AndroidJavaObject>("parse", url);

            var _IntentClass = new AndroidJavaClass("android.content.Intent");
            AndroidJavaObject intent = new AndroidJavaObject("android.content.Intent",
                _IntentClass.GetStatic<string>("ACTION_VIEW"), uri);

            // addCategory returns the same intent, so the return value can be ignored.
            intent.Call<AndroidJavaObject>("addCategory", _IntentClass.GetStatic<string>("CATEGORY_BROWSABLE"));
            //Activity调用函数(获取provider)  
            currentActivity.Call("startActivity", intent);
        }
        catch
        {
            throw;
        }
    }
}
