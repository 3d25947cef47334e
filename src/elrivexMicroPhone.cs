/*
 * Shows a microphone prompt for a fixed three seconds while recording from the default device into
 * this object's AudioSource clip. Start caches the AudioSource and notes whether any device
 * exists. StarRecoding activates the object, records if a device was found, counts down, then ends
 * recording and hides itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class elrivexMicroPhone : MonoBehaviour
{
    private string[] Curdevices;
    private int curMicFreq = 44100;
    public Animator microPhoneAnimation;
    private int ClipMaxLenth = 3;
    private bool b_havedevice = true;
    private AudioSource cur_audio;
    private const float ftimeMax = 3;
    private float f_time;

    float Volume
    {
        get
        {
            if (Microphone.IsRecording(null))
            {

                int length = 128; //采样窗口
                float[] samples = new float[length];  //数据数组
                // Reads the 128 samples that end just before the current write position, keeps the
                // peak and scales it by 99.
                int micPosition = Microphone.GetPosition(null) - (length + 1); //麦克风当前位置
                cur_audio.clip.GetData(samples, micPosition);  //用麦克风数据填充数据数组
                float levelMax = 0;   //采样值
                for (int i = 0; i < length; ++i)
                {
                    float wavePeak = samples[i];
                    if (levelMax < wavePeak)
                    {   //如果当前值大于最大值，将最大值赋为当前值
                        levelMax = wavePeak;
                    }
                }
 
                return levelMax * 99f;
            }
            return 0f;
        }
    }
    // Use this for initialization
    void Start ()
    {
        cur_audio = GetComponent<AudioSource>();
        //获取麦克风设备列表
        Curdevices = Microphone.devices;
        if (Curdevices.Length == 0)
        {
            b_havedevice = false;
        }
	}

    public void SetAnchoredPosition3D(Vector3 pos)
    {
        GetComponent<RectTransform>().anchoredPosition3D = pos;
    }

    public IEnumerator StarRecoding()
    {
        gameObject.SetActive(true);
        yield return null;
        if (b_havedevice)
        {
            Microphone.End(null);//具体开启设备的结束状态 停止麦克风的采样，
            // Recording is non-looping, 3 seconds long at 44100 Hz; any earlier recording on the
            // default device is ended first.
            cur_audio.clip = Microphone.Start(null, false, ClipMaxLenth, curMicFreq);
        }
        f_time = ftimeMax;
        // Without a device the countdown still runs, so the prompt stays visible for the same
        // three seconds.
        while (f_time >= 0)
        {
            yield return null;
            f_time -=  Time.deltaTime;
        }
        Microphone.End(null);
        gameObject.SetActive(false);
    }
}
