/*
 * Holds the progress data that is kept across sessions and sets its first-run defaults. The
 * constructor points each lesson key '1' to '4' at that lesson's first scene. It registers 33
 * three-digit level numbers in LevelLock, all set to false. It starts with the bonus scene closed
 * and its unlock animation still pending.
 */
using System.Collections.Generic;
using LitJson;

//永久数据
[System.Serializable]
public class elrivexCCPermanentData
{
    //关卡
    public Dictionary<char, string> LsceneName;
    //关卡锁;
    public Dictionary<ushort, bool> LevelLock;
    //最高得分
    public int hidScore;
    //4-4是否开启;
    public bool b_elrivexScene444;
    //4-4是否开启关卡锁;
    public bool b_LocklpyScene444;

    public elrivexCCPermanentData()
    {
        // Keys are the lesson digit that elrivexButtonBack reads at index 13 of a scene name, and
        // the value is the scene to resume. For example, leaving elrivex_Scene153 stores that name
        // under '1'.
        LsceneName = new Dictionary<char, string>();
        LsceneName.Add('1', "elrivex_Scene111");
        LsceneName.Add('2', "elrivex_Scene211");
        LsceneName.Add('3', "elrivex_Scene311");
        LsceneName.Add('4', "elrivex_Scene411");
        // Keys follow the same three-digit pattern as the scene suffixes, for example 153 beside
        // elrivex_Scene153. Every entry starts false.
        LevelLock = new Dictionary<ushort, bool>();
        LevelLock.Add(111, false);
        LevelLock.Add(113, false);
        LevelLock.Add(120, false);
        LevelLock.Add(131, false);
        LevelLock.Add(132, false);
        LevelLock.Add(140, false);
        LevelLock.Add(151, false);
        LevelLock.Add(152, false);
        LevelLock.Add(153, false);
        LevelLock.Add(211, false);
        LevelLock.Add(212, false);
        LevelLock.Add(221, false);
        LevelLock.Add(222, false);
        LevelLock.Add(231, false);
        LevelLock.Add(241, false);
        LevelLock.Add(242, false);
        LevelLock.Add(243, false);
        LevelLock.Add(311, false);
        LevelLock.Add(321, false);
        LevelLock.Add(322, false);
        LevelLock.Add(323, false);
        LevelLock.Add(331, false);
        LevelLock.Add(342, false);
        LevelLock.Add(361, false);
        LevelLock.Add(411, false);
        LevelLock.Add(412, false);
        LevelLock.Add(421, false);
        LevelLock.Add(422, false);
        LevelLock.Add(423, false);
        LevelLock.Add(431, false);
        LevelLock.Add(441, false);
        LevelLock.Add(442, false);
        LevelLock.Add(443, false);
        hidScore = 0;
        b_elrivexScene444 = false;
        // True means elrivex_Select has not yet played the one-time unlock animation for the bonus
        // scene.
        b_LocklpyScene444 = true;
    }
}
