/*
 * Fills a horizontal ScrollRect with one item per app from Extend_AppsConfig, leaving out this
 * game's own package, and shows a page indicator made of toggles. Start waits for the config, adds
 * the items, computes the page and scroll sizes, then enables interaction. NextPage and
 * PreviousPage animate the scroll position through SlideTo. Each frame, Update works out the
 * current page from the position and switches on its toggle. All pages are measured in normalized
 * scroll units, derived from the item count.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Extend_ScrollViewApps : MonoBehaviour
{
    public ScrollRect scrollRect;                // 滚动列表
    public Extend_ScrollViewAppsItem appItemPrefab;      // 模板
    public Toggle togglePrefab;                  // 模板
    public Transform toggleParent;               // toggle 预制体的容器 
    public AudioClip audioClick;                 // 音效

    public int countPerPage = 3;                    // 每页应用数量

    private Toggle[] toggles;                    // 单选框
    /// <summary>
    /// Handle of the running slide, kept so that a new slide can stop the previous one.
    /// </summary>
    private IEnumerator slideCoroutine = null;   // 滑动效果协程
 
    private bool isInteractable = false;         // 可以交互 
    private int currentPageIndex = 0;            // 当前页码
    private float ratePerItem = 0;               // 每个应用占进度条格子大小
    private float ratePerPage = 0;               // 每页应用占进度条格子大小
    /// <summary>
    /// Number of items on the last, partly filled page.
    /// </summary>
    private int overflowItemNumber = 0;          // 不足一页的数

    /// <summary>
    /// 设置可交互
    /// </summary>
    public bool setInteractable
    {
        get
        {
            return isInteractable;
        }
        set
        {
            isInteractable = value;
        }
    }


    /// <summary>
    /// 初始化
    /// </summary>
    IEnumerator Start()
    {

        Debug.Log("-------------Start-------");
        //获取到应用列表
        yield return Extend_AppsConfig.GetAppsConfig();
        // GetApps returns null if the config failed to load, and apps.Length below would then
        // throw.
        Extend_App[] apps = Extend_AppsConfig.GetApps();

        Debug.Log("-------------Start-------"+apps.Length);
        int appCount = apps.Length;
        //将应用加载到列表
        for (int i = 0; i < apps.Length; i++)
        {
            // This game's own package is not listed and does not count toward the pages.
            if (apps[i].packageName == Const.Instance.PACKAGE_NAME)
            {
                appCount--;
                continue;
            }
            AddAppItemToScrollView(apps[i]);
        }

        // Worked example: 7 apps with 3 per page give 1 overflow item, ceil(7/3) = 3 pages,
        // ratePerItem = 1/(7-3) = 0.25 and ratePerPage = 0.75. The normalized scroll range spans
        // appCount - countPerPage item widths, so one item moves the position by ratePerItem.
        overflowItemNumber = appCount % countPerPage; // 记录溢出数
        int pageNumber = (int)Mathf.Ceil(appCount / (countPerPage * 1.0f));    // toggle页数 ceil 向上取整
        ratePerItem = appCount <= 1 ? 1.0f : 1.0f / (appCount - countPerPage);  // 每个应用占进度条多大 
        ratePerPage = countPerPage * ratePerItem;               // 每页应用占进度条多大


        InitToggles(pageNumber);

        // Set last, so that Update and the page buttons don't run before toggles and rates exist.
        isInteractable = true; // 可交互
    }

    /// <summary>
    /// 在列表中增加一个应用ITEM
    /// </summary>
    /// <param name="app"></param>
    public void AddAppItemToScrollView(Extend_App app)
    {
        Extend_ScrollViewAppsItem appItem = Instantiate(appItemPrefab, scrollRect.content);
        // The item stores this app and starts loading its icon itself.
        appItem.Init(ref app);
    }

    ///<summary>
    ///初始化Toggle
    ///</summary>
    public void InitToggles(int count)
    {
        toggles = new Toggle[count];
        for (int i = 0; i < toggles.Length; ++i)
        {
            toggles[i] = Instantiate(togglePrefab, toggleParent);
        }
    }

    /// <summary>
    ///下一页
    /// </summary>
    public void NextPage()
    {
        if (!isInteractable)
        {
            return;
        }
        AudioPlayer.GetInstance().PlayAudio(this, audioClick);
        // The 0.001 offset keeps the Floor in Update from landing one page lower through rounding;
        // for example, page 0 moves to 0.751, and 0.751/0.75 floors to 1.
        SlideTo((currentPageIndex + 1) * ratePerPage + 0.001f);
    }

    /// <summary>
    ///上一页
    /// </summary>
    public void PreviousPage()
    {
        if (!isInteractable)
        {
            return;
        }
        AudioPlayer.GetInstance().PlayAudio(this, audioClick);
        // The same offset applies when going back; a negative target is clamped to 0 in _SlideTo.
        SlideTo((currentPageIndex - 1) * ratePerPage + 0.001f);
    }

    /// <summary>
    /// 滑动到指定进度
    /// </summary>
    /// <param name="targetPosition"></param>
    public void SlideTo(float targetPosition)
    {
        // Stops an unfinished slide so two lerps don't fight over the scroll position.
        if(slideCoroutine != null) { StopCoroutine(slideCoroutine); }
        slideCoroutine = _SlideTo(targetPosition);
        StartCoroutine(slideCoroutine);
    }

    /// <summary>
    /// 滑动到指定进度
    /// </summary>
    /// <param name="targetPosition"></param>
    /// <returns></returns>
    IEnumerator _SlideTo(float targetPosition)
    {
        float timer = 0f;
        float time = 0.5F;
        // The start point is read once, and the lerp runs over 0.5 s; Mathf.Lerp clamps t, so the
        // last frame lands exactly on the target.
        targetPosition = Mathf.Clamp01(targetPosition); // 不得超过0-1
        float currentPosition = scrollRect.horizontalNormalizedPosition; // 当前位置
        while (timer < time)
        {
            timer += Time.deltaTime;
            scrollRect.horizontalNormalizedPosition = Mathf.Lerp(currentPosition, targetPosition, (timer / time));
            yield return null;
        }
    }


    /// <summary>
    /// 选中
    /// </summary>
    /// <param name="index"></param>
    private void SetToggleOn(int index)
    {
        // 读取每一个 toggle，将他们排序
        for (int i = 0; i < toggles.Length; ++i)
        {
            // Exactly one toggle ends up on; the others are changed only if they are currently on.
            if (i == index)  // 若是选中
            {
                toggles[i].isOn = true;
            }
            else
            {
                if (toggles[i].isOn)
                {
                    toggles[i].isOn = false;
                }
            }
        }
    }

    void Update()
    {
        if (!isInteractable)
        {
            return;
        }
        // 拖动时更改页码
        float horizontalNormalizedPosition = Mathf.Clamp01(scrollRect.horizontalNormalizedPosition);
        // The last page is chosen once the position is within half the overflow width of the end.
        // For example, with 0.25 per item and 1 overflow item, any position from 0.875 up counts
        // as the last page.
        if ((horizontalNormalizedPosition + ((overflowItemNumber * ratePerItem)/2.0f)) >= 1.0f)  // 防止小于一页的情况
        {
            currentPageIndex = toggles.Length - 1;
        }
        else
        {
            // For example, position 0.5 gives floor(0.5/0.75) = 0; the clamp keeps the index
            // inside the toggle array.
            currentPageIndex = Mathf.Clamp((int)Mathf.Floor(horizontalNormalizedPosition / ratePerPage), 0, toggles.Length - 1);
        }

        SetToggleOn(currentPageIndex);        // 根据当前页码选中对应toggle

    }
}
