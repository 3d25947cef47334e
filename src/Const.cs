using UnityEngine;

/// <summary>
/// The game's own names on Android: its package, which the app list skips, and the Java class
/// that answers its jni calls.
/// </summary>
public class Const
{
    private static Const _instance = null;

    public readonly string PACKAGE_NAME = Application.identifier;
    public readonly string JAVA_CLASS = Application.identifier + ".MainActivity";

    public static Const Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new Const();
            }
            return _instance;
        }
    }
}
