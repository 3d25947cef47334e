// Stand-in for the ad service, which is not rebuilt here: its config is ready at once and ads are
// off (isAdOpened false, sh 0) until a test sets them.
public class AdManager
{
    public class Config
    {
        public int sh;
        public int m_ispAD;
    }

    public static AdManager Instance { get; } = new AdManager();
    public bool isConfigReady = true;
    public bool isAdOpened;
    public Config cfg1_info = new Config();
}
