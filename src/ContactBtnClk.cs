/*
 * UI button handlers: two show and hide the contact panel, and one asks Android Java code to open
 * the privacy policy.
 */
using UnityEngine;
using UnityEngine.UI;
public class ContactBtnClk : MonoBehaviour
{
    public GameObject contactPannel;
    private void Start()     {        }

    void Update()    {     }



    public void onClick()
    {
        contactPannel.SetActive(true);
    }
    /// <summary>
    /// 打开隐私协议
    /// </summary>
    public void onClickPrivacy()
    {
        // Other platforms get no action.
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass jc = new AndroidJavaClass(Const.Instance.JAVA_CLASS);
            jc.CallStatic("jniOpenPrivaPolicy");
        }

    }

    public void onClose()
    {
        contactPannel.SetActive(false);
    }
}
