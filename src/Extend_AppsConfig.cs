/*
 * Reads the promoted-app list from an XML file in StreamingAssets once per run and turns its app
 * elements into Extend_App objects. GetAppsConfig must be run as a coroutine and must finish
 * before GetApps is called. GetApps returns null until a document has been stored in the static
 * appsConfig.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using UnityEngine.Networking;

public class Extend_AppsConfig {

    /// <summary>
    /// Stays null until a parse succeeds; a non-null value makes GetAppsConfig return at once.
    /// </summary>
    private static XmlDocument appsConfig = null;
    private static string xmlDownLoadUrl = string.Empty;
    /// <summary>
    /// Read with UnityWebRequest because on Android streamingAssetsPath points inside the APK,
    /// where File APIs can't reach.
    /// </summary>
    private static string xmlPrefabPath = Application.streamingAssetsPath + "/Extend/Config/ExtendConfig.xml";
    public static string iconPrefabPath = Application.streamingAssetsPath + "/Extend/Icon";


    //获取应用列表
    public static IEnumerator GetAppsConfig()
    {
        Debug.Log("---------GetAppsConfig1---------");
        if (appsConfig != null)
        {
            yield break;
        }
        Debug.Log("---------GetAppsConfig2---------");
        Debug.Log("xmlPath:" + xmlPrefabPath);

        using UnityWebRequest request = UnityWebRequest.Get(xmlPrefabPath);

        // Waits until the request completes, whether it succeeds or fails.
        yield return request.Send();

        if (request.isNetworkError)
        {
            Debug.Log("---------GetAppsConfig2 Error---------");
        }

        // This still parses after a network error. Empty text makes the InnerXml assignment throw,
        // which ends the coroutine with appsConfig still null, so a later call loads it again.
        XmlDocument doc = new XmlDocument();
        // With no resolver, external DTDs and entities are not fetched while the text is parsed.
        doc.XmlResolver = null;
        Debug.Log(request.downloadHandler.text);
        doc.InnerXml = request.downloadHandler.text;
        appsConfig = doc;
        Debug.Log("---------GetAppsConfig3---------");

    }
    //获取到的应用装载到数组中

    public static Extend_App[] GetApps()
    {
        Debug.Log("---------GetApps1---------");
        if (appsConfig == null)
        {
            return null;
        }

        // Each app element needs name, icon, package and url children; if one is missing, the
        // indexer yields null and reading InnerText throws.
        XmlNodeList appList = appsConfig.GetElementsByTagName("app");
        Extend_App[] apps = new Extend_App[appList.Count];

        for (int i = 0; i < appList.Count; i++)
        {
            apps[i] = new Extend_App();
            apps[i].name = appList[i]["name"].InnerText;
            apps[i].icon = appList[i]["icon"].InnerText;
            apps[i].packageName = appList[i]["package"].InnerText;
            apps[i].url = appList[i]["url"].InnerText;
        }

        Debug.Log("---------GetApps2---------");
        return apps;
    }

}
