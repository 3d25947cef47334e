/*
 * Covers the app-link panel, its paging, the flying dog that opens it, and the contact panel. Each
 * test lays objects through the host and runs time. It then checks the list items built from the
 * app config, animator parameters, sounds, and the Java calls the host records. Two kinds of
 * shared state need resetting. The app list lives in a private static cache, which the constructor
 * clears through reflection so each test reads the config again. Ad settings on AdManager.Instance
 * are restored in a finally block by the test that changes them.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ExtendTests : GameTest
{
    // The app list is read once per process and kept; each test starts from an unread list.
    public ExtendTests() => ConfigField("appsConfig").SetValue(null, null);

    /// <summary>
    /// Looks up a private static field of Extend_AppsConfig by name. An unknown name gives null, so
    /// the following GetValue or SetValue throws.
    /// </summary>
    static FieldInfo ConfigField(string name) => typeof(Extend_AppsConfig).GetField(name, BindingFlags.NonPublic | BindingFlags.Static);

    /// <summary>
    /// Lays a scroll view with a content rect, one item template holding its icon, download and
    /// downloaded images, and a Toggle template. Extend_ScrollViewApps is expected to fill the
    /// content with one item per app and the toggle parent with one toggle per page.
    /// </summary>
    static Extend_ScrollViewApps LayAppList()
    {
        Extend_ScrollViewApps list = null;
        Host.Lay(() =>
        {
            var content = Obj("Content");
            content.AddComponent<RectTransform>();
            var scroll = Add<ScrollRect>("ScrollView");
            scroll.content = (RectTransform)content.transform;
            var item = Add<Extend_ScrollViewAppsItem>("AppItem");
            item.imageIcon = Add<Image>("Icon", item.gameObject);
            item.imageDownload = Add<Image>("Download", item.gameObject);
            item.imageDownloaded = Add<Image>("Downloaded", item.gameObject);
            Clips(item);
            list = Add<Extend_ScrollViewApps>("Apps");
            list.scrollRect = scroll;
            list.appItemPrefab = item;
            list.togglePrefab = Add<Toggle>("Toggle");
            list.toggleParent = Obj("Toggles").transform;
            Clips(list);
        });
        return list;
    }

    [Fact]
    public void PanelListsTheShippedAppsButTheGameItselfPagesAndOpensOrFetchesThem()
    {
        // The platform and the installed package must be set before laying, so the list sees them
        // when it builds. Here "colors" is the only installed app.
        Host.Platform = RuntimePlatform.Android;
        Host.InstalledPackages.Add("com.example.colors");
        var list = LayAppList();
        Host.Run(0.1f);

        var items = Children(list.scrollRect.content).Select(t => t.GetComponent<Extend_ScrollViewAppsItem>()).ToList();
        Assert.Equal(new[] { "com.example.puzzle", "com.example.colors", "com.example.numbers", "com.example.stories" },
                     items.Select(i => i.app.packageName));
        // Each icon sprite is named after the file in its icon path. For example, a path ending in
        // "/puzzle.png" gives the sprite name "puzzle".
        Assert.All(items, i => Assert.Equal(i.app.icon.Split('/').Last().Replace(".png", ""), i.imageIcon.sprite.name));
        // Only the installed app shows the downloaded mark, and the download mark is its exact
        // opposite on each item.
        Assert.Equal(new[] { false, true, false, false }, items.Select(i => i.imageDownloaded.enabled));
        Assert.Equal(new[] { true, false, true, true }, items.Select(i => i.imageDownload.enabled));

        // 4 apps, 3 a page: 2 pages; the first is on, next page slides to the end and the last.
        var toggles = Children(list.toggleParent).Select(t => t.GetComponent<Toggle>()).ToList();
        Assert.Equal(2, toggles.Count);
        Assert.True(toggles[0].isOn);
        list.NextPage();
        Host.Run(0.6f);
        // A normalized position of 1 is the right end of the scroll; positions are compared to
        // three decimals.
        Assert.Equal(1f, list.scrollRect.horizontalNormalizedPosition, 3);
        Assert.True(toggles[1].isOn && !toggles[0].isOn);
        list.PreviousPage();
        Host.Run(0.6f);
        // The first page is expected at 0.001 to three decimals, not at exactly 0.
        Assert.Equal(0.001f, list.scrollRect.horizontalNormalizedPosition, 3);
        Assert.True(toggles[0].isOn);

        // An installed app is opened through its launch intent, and a missing one through a market
        // URI. Both paths end in startActivity, hence the count of two.
        items[1].OnButtonDown();
        Assert.Contains("getPackageManager.getLaunchIntentForPackage(com.example.colors)", Host.JavaCalls);
        items[0].OnButtonDown();
        Assert.Contains("android.net.Uri.parse(market://details?id=com.example.puzzle)", Host.JavaCalls);
        Assert.Equal(2, Host.JavaCalls.Count(c => c.StartsWith("currentActivity.startActivity(")));
        Assert.Contains("audioClick", Host.Sounds);
        NoErrors();
    }

    [Fact]
    public void MissingConfigLeavesTheListEmptyAndStill()
    {
        // The private config path is pointed at an ExtendConfig.xml in persistent data, which this
        // test never writes, so loading fails. The shipped path is kept so the finally block can
        // restore it. The cache is cleared there too, so later tests do not inherit the empty
        // result.
        FieldInfo path = ConfigField("xmlPrefabPath");
        object shipped = path.GetValue(null);
        path.SetValue(null, Path.Combine(Host.PersistentDataPath, "ExtendConfig.xml"));
        try
        {
            var list = LayAppList();
            Host.Run(0.1f);
            Assert.Contains("---------GetAppsConfig2 Error---------", Host.Log);
            Assert.Single(Host.Errors); // no text to parse, as the code says
            Assert.Equal(0, list.scrollRect.content.childCount);
            Assert.Equal(0, list.toggleParent.childCount);
            // With no items and no toggles, NextPage must neither move the scroll nor play a
            // sound.
            list.NextPage();
            Host.Run(0.6f);
            Assert.Equal(0f, list.scrollRect.horizontalNormalizedPosition);
            Assert.Empty(Host.Sounds);
        }
        finally { path.SetValue(null, shipped); ConfigField("appsConfig").SetValue(null, null); }
    }

    [Fact]
    public void PanelIsEnabledOnlyWhenAdsAllowItAndTheDogShowsIt()
    {
        var ads = AdManager.Instance;
        try
        {
            // The config starts not ready, with an ad opened and sh set to 1. An Enable parameter
            // reading null means the animator was never given one.
            ads.isConfigReady = false;
            ads.isAdOpened = true;
            ads.cfg1_info.sh = 1;
            Extend extend = null;
            Animator adsOff = null;
            Host.Lay(() =>
            {
                Camera();
                extend = Add<Extend>("Extend");
                extend.animator = extend.gameObject.AddComponent<Animator>();
                Clips(extend);
                extend.dog = Target("FlyDog", extend.gameObject).AddComponent<Extend_FlyDog>();
                extend.dog.dragonbone = Armature("DogArmature", extend.dog.gameObject);
                extend.dog.extend = extend;
                Clips(extend.dog, 1f, 2);
            });
            Host.Run(0.5f);
            Assert.Null(Host.Parameter(extend.animator, "Enable"));

            ads.isConfigReady = true;
            Host.Run(0.1f);
            Assert.Equal(true, Host.Parameter(extend.animator, "Enable"));

            // The same config with sh 0 leaves a second panel disabled.
            ads.cfg1_info.sh = 0;
            // The second panel has only an animator. It is laid after sh changes to 0, so it reads
            // the new value.
            Host.Lay(() => { var off = Add<Extend>("ExtendOff"); adsOff = off.animator = off.gameObject.AddComponent<Animator>(); });
            Host.Run(0.1f);
            Assert.Null(Host.Parameter(adsOff, "Enable"));

            // The dog ignores taps and stays still until the panel makes it interactable.
            Host.Tap("FlyDog");
            Host.Run(3f);
            Assert.Null(Host.Parameter(extend.animator, "Show"));
            // A null lastAnimationState means the armature has played nothing yet.
            Assert.Null(extend.dog.dragonbone.animation.lastAnimationState);
            extend.SetDogInteractable();
            Host.Run(3f);
            Assert.Contains(extend.dog.dragonbone.animation.lastAnimationState.name, new[] { "run", "stand" });

            // A tap on the now-interactable dog sets Show, plays stand_talk and one of the
            // audioTalks sounds. After 1.1 seconds the dog is back on stand.
            Host.Tap("FlyDog");
            Assert.Equal(true, Host.Parameter(extend.animator, "Show"));
            Assert.Equal("stand_talk", extend.dog.dragonbone.animation.lastAnimationState.name);
            Assert.Contains(Host.Sounds, s => s.StartsWith("audioTalks"));
            Host.Run(1.1f);
            Assert.Equal("stand", extend.dog.dragonbone.animation.lastAnimationState.name);

            extend.HideExtend();
            Assert.Equal(false, Host.Parameter(extend.animator, "Show"));
            Assert.Equal(2, Host.Sounds.Count(s => s == "audioBtnClose"));
            NoErrors();
        }
        finally { ads.isConfigReady = true; ads.isAdOpened = false; ads.cfg1_info.sh = 0; }
    }

    [Fact]
    public void ContactPanelOpensAndClosesAndThePrivacyPageOpensOnlyOnAndroid()
    {
        ContactBtnClk contact = null;
        Host.Lay(() =>
        {
            contact = Add<ContactBtnClk>("ContactButton");
            // The listeners are wired by hand, so these taps reach the ContactBtnClk methods
            // directly.
            contact.gameObject.AddComponent<Button>().onClick.AddListener(contact.onClick);
            contact.contactPannel = Obj("ContactPanel");
            Add<Button>("Close", contact.contactPannel).onClick.AddListener(contact.onClose);
            Add<Button>("Privacy", contact.contactPannel).onClick.AddListener(contact.onClickPrivacy);
            contact.contactPannel.SetActive(false);
        });
        Host.Run(0.1f);

        Host.Tap("ContactButton");
        Assert.True(contact.contactPannel.activeSelf);
        Host.Tap("Privacy");
        // On the default platform the privacy button records no Java call. After switching to
        // Android it records exactly one.
        Assert.Empty(Host.JavaCalls);
        Host.Platform = RuntimePlatform.Android;
        Host.Tap("Privacy");
        Assert.Equal(new[] { "com.elrivex.pinyin.MainActivity.jniOpenPrivaPolicy()" }, Host.JavaCalls);
        Host.Tap("Close");
        Assert.False(contact.contactPannel.activeSelf);
        NoErrors();
    }
}
