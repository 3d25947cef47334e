/*
 * Public handlers that drive scene objects for several scenes, grouped by region into one partial
 * class. Start looks up the scene object named "Manager" once. Almost every handler then reads a
 * scene-specific component (elrivex_Scene131, 221, 311, 322, 431 or 442) from it to reach that
 * scene's robot, dog or door. Such a handler therefore needs Start to have run first and the
 * Manager object to carry the matching component. The audio and destroy handlers act on this
 * object alone.
 */
using UnityEngine;
using System.Collections;
#region 场景131
/// <summary>
/// 动画事件类
/// </summary>
public partial class AnimaEvents : MonoBehaviour {
    #region 公共字段区
    /// <summary>
    /// Filled in Start by name lookup and stays null if no object named "Manager" exists; the scene
    /// handlers below dereference it without a check.
    /// </summary>
    private GameObject manager;
    #endregion
    #region 生命周期区

    void Start()
    {
        if (manager == null)
        {
            manager=GameObject.Find("Manager");
        }
    }


    #endregion

    #region 方法区
    /// <summary>
    /// Starts this object's AudioSource only if one is attached and not already playing, so
    /// repeated calls do not restart the clip.
    /// </summary>
    public void playAudio()
    {
        AudioSource _aus = GetComponent<AudioSource>();
        if (_aus!=null)
        {
            if (!_aus.isPlaying)
            {
                _aus.Play();
            }
        }

    }

    /// <summary>
    /// Hides the sprite at once but keeps the object alive for 2 more seconds, which gives the
    /// sound started here time to play before Destroy removes it.
    /// </summary>
    public void destorythis()
    {
        this.GetComponent<SpriteRenderer>().enabled = false;
        AudioSource _aus = GetComponent<AudioSource>();
        if (_aus != null)
        {
            if (!_aus.isPlaying)
            {
                _aus.Play();
            }
        }

        GameObject.Destroy(this.gameObject,2);
    }

    /// <summary>
    /// 0 hides both characters and 1 shows them; any other value leaves _visible at its false
    /// default, so it also hides them.
    /// </summary>
    public void SetRobotAndDog(int _active)
    {
        bool _visible = false;
        if (_active==0)
        {
            _visible = false;
        }
        else if (_active == 1)
        {
            _visible = true;
        }
        manager.GetComponent<elrivex_Scene131>().robot.SetActive(_visible);
        manager.GetComponent<elrivex_Scene131>().dog.SetActive(_visible);
    }

    #endregion
}
#endregion

#region 场景221
partial class AnimaEvents
{
    /// <summary>
    /// i = 0 plays the robot's rotation and i = 1 its walk, both facing right; other values do
    /// nothing.
    /// </summary>
    public void RobotplayAnima(int i)
    {
        if (i == 0)
        {
            manager.GetComponent<elrivex_Scene221>().robot.PlayAnimation(Robot.r_st.Roation, Direct.right);

        }
        else if (i == 1)
        {
            manager.GetComponent<elrivex_Scene221>().robot.PlayAnimation(Robot.r_st.Walk_b, Direct.right);
        }
    }

    public void DogPlayAnima()
    {
        DogState cur_dog = new DogState(D_Type.type_b, d_st.Stand1_b, Direct.right);
        manager.GetComponent<elrivex_Scene221>().dog.PlayAnimation(cur_dog);
    }
}

#endregion

#region 场景311
partial class AnimaEvents
{
    public void SetRobotAndDog311(int _active)
    {
        bool _visible = false;
        if (_active == 0)
        {
            _visible = false;
        }
        else if (_active == 1)
        {
            _visible = true;
        }
        manager.GetComponent<elrivex_Scene311>().robot.SetActive(_visible);
        manager.GetComponent<elrivex_Scene311>().dog.SetActive(_visible);
    }
}
#endregion

#region 场景322 开门动画事件
partial class AnimaEvents
{
    public void OpenDoor()
    {
        StartCoroutine(ieOpenDoor());
    }

    /// <summary>
    /// Order matters: both characters are set to standing, the close sound plays and the door
    /// Animator is switched on. The coroutine then waits for the length of the door's current
    /// layer-0 state before setting the dog walking left and the robot walking right.
    /// </summary>
    IEnumerator ieOpenDoor()
    {
        //地狗
        manager.GetComponent<elrivex_Scene322>().dog.PlayAnimation(new DogState(D_Type.type_b, d_st.Stand1_b, Direct.left));
        //机器狗
        manager.GetComponent<elrivex_Scene322>().robot.PlayAnimation(Robot.r_st.Stand_b, Direct.right);
        //电梯门关闭声音
        elrivexGameManager.getInstance().PlayMusic(AudioType.sound, manager.GetComponent<elrivex_Scene322>().elevatorClose, 1.0f, false);
        //播放电梯关门
        manager.GetComponent<elrivex_Scene322>().door.GetComponent<Animator>().enabled = true;

        yield return new WaitForSeconds(manager.GetComponent<elrivex_Scene322>().door.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).length);
        //播放狗狗向左移动
        manager.GetComponent<elrivex_Scene322>().dog.PlayAnimation(new DogState(D_Type.type_b, d_st.Walk_b, Direct.left));
        //机器向右移动
        manager.GetComponent<elrivex_Scene322>().robot.PlayAnimation(Robot.r_st.Walk_b, Direct.right);

    }
}
#endregion

#region 场景431
partial class AnimaEvents
{
    /// <summary>
    /// 销毁动画开始物体
    /// </summary>
    public void DestroyThisGameObject()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// 设置狗狗和机器人
    /// </summary>
    public void SetDogAndRobotTrue()
    {
        // Shows the robot and dog and places each at a fixed local position.
        manager.GetComponent<elrivex_Scene431>().robot.SetActive(true);
        manager.GetComponent<elrivex_Scene431>().robot.transform.SetLocalPositionXY(0.33f,-3.81f);

        manager.GetComponent<elrivex_Scene431>().dog.SetActive(true);
        manager.GetComponent<elrivex_Scene431>().dog.transform.SetLocalPositionXY(3.34f,-3.77f);
    }

    public void SetDogAndRobotFalse()
    {
        manager.GetComponent<elrivex_Scene431>().robot.SetActive(false );
        manager.GetComponent<elrivex_Scene431>().dog.SetActive(false);

    }

    /// <summary>
    /// 场景切换
    /// </summary>
    public void LoadNextScene(string _name)
    {
        // Passes the scene name straight to the game manager.
        elrivexGameManager.getInstance().LoadScene(_name);
    }
}
#endregion

#region 场景442
partial class AnimaEvents
{
    /// <summary>
    /// 设置狗和机器人
    /// </summary>
    public void SetDogAndRobot()
    {
        manager.GetComponent<elrivex_Scene442>().robot.SetActive(true);
        manager.GetComponent<elrivex_Scene442>().dog.SetActive(true);
    }
}
#endregion
