/*
 * Runs a drag-and-drop round game: the shell shows a left letter, one right stone and one stone_iu
 * decoy spawn at two spawn points, and after the shell's voice the player drags a stone onto the
 * shell. Update and LateUpdate handle the drag only while b_wait is set. A right drop starts
 * IsRight, which fills the energy bar, plays the shell's right-letter and exit animations, clears
 * leftover stones, advances ShellLetter.m_index and clears b_wait so that UpdateVoice starts the
 * next round. When m_index reaches 5 the loop ends, level 442 is unlocked and saved, the dog
 * speaks and elrivex_Scene443 loads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class elrivex_Scene442 : MonoBehaviour
{
    public elrivexButtonBack ButtonBack;
    public ElrivexButtonSkip ButtonSkip;
    public Dog dog;
    public Robot robot;
    public ElrivexShellLetter ShellLetter;
    public Transform[] letterCreatPos;
    public GameObject stone_ao;
    public GameObject stone_ou;
    public GameObject stone_iu;

    /// <summary>
    /// True while stones may be dragged; set by UpdateVoice after the prompt and cleared by
    /// IsRight, which also releases UpdateVoice's wait loop.
    /// </summary>
    bool b_wait;
    public elrivex_Energybar energybar;
    /// <summary>
    /// Count of right drops; divided by f_energy it gives the bar's fill, so the third right drop
    /// fills it to 3 / 6 = 0.5.
    /// </summary>
    int i_energy;
    const float f_energy = 6f;

    public ParticleSystem clickparticle;
    public AudioClip clickaudio, rightaudio, erroraudio;
    public AudioClip DogVoice22,RobotVoice22;


    GameObject Cur_obj;
    bool ismove = false;
    /// <summary>
    /// Pointer world position on the previous frame; Vector3.zero marks that this drag has not
    /// recorded a frame yet.
    /// </summary>
    Vector3 lastmouseposition = Vector3.zero;

    bool b_UpdtateVoice = true;
    /// <summary>
    /// Name of the right letter for this round; a stone is right when its object name contains it,
    /// so stone_ou matches ou.
    /// </summary>
    string CurName = string.Empty;
    void Start()
    {
        StartCoroutine(UpdateVoice());
    }

    void ButtonSkipFuc()
    {
        ButtonSkip.RemoveAllListenerFun();
        ButtonBack.RemoveListenerFun();
        // Stops UpdateVoice and any running IsRight so neither carries on into the scene load.
        StopAllCoroutines();
        elrivexGameManager.getInstance().StopAllMusic();
        elrivexGameManager.getInstance().LoadScene("elrivex_Scene443");
    }

    void Update()
    {
        if (b_wait&&Input.GetMouseButtonDown(0))
        {
            Cur_obj = elrivex_RayCast._instance.Getfirst();
            if (Cur_obj != null)
            {
                elrivexGameManager.getInstance().PlayParticle(clickparticle);
                elrivexGameManager.getInstance().PlayMusic(AudioType.sound, clickaudio);
                if (Cur_obj.name.Contains("stone_"))
                {
                    ismove = true;
                    // Shrinks the grabbed stone as press feedback; the release restores full size.
                    Cur_obj.transform.SetLocalScaleXY(0.9f,0.9f);
                }
            }
        }
        else if (b_wait&&Input.GetMouseButtonUp(0))
        {
            if (Cur_obj != null)
            {
                Cur_obj.transform.SetLocalScaleXY(1f,1f);
                // The stone counts as dragged only if GetSqrMagnitude of its local offset exceeds
                // 0.3, so a tap without movement does nothing more. It then counts as dropped on
                // the shell only when the same measure to the shell is 3 or less.
                if (Cur_obj.name.Contains("stone_") && elrivexGameManager.getInstance().GetSqrMagnitude(Cur_obj.transform.localPosition, Vector3.zero) > 0.3f)
                {
                    if (elrivexGameManager.getInstance().GetSqrMagnitude(Cur_obj.transform.position, ShellLetter.transform.position) <= 3f)
                    {
                        if (Cur_obj.name.Contains(CurName))
                        {
                            Cur_obj.GetComponent<BoxCollider2D>().enabled = false;
                            StartCoroutine(IsRight());
                        }
                        else
                        {
                            
                            elrivexGameManager.getInstance().PlayMusic(AudioType.other, erroraudio);
                            // A wrong stone near the shell plays the error sound and is reset with
                            // SetLocalPositionXY, the same call that placed it at its spawn point.
                            Cur_obj.transform.SetLocalPositionXY();
                            
                        }
                       

                    }
                    else
                    {
                        Cur_obj.transform.SetLocalPositionXY();
                    }
                }
            }
            // Drag state is reset on every release, whether or not the drop counted.
            ismove = false;
            lastmouseposition = Vector3.zero;
            Cur_obj = null;
        }
        
    }

    IEnumerator IsRight()
    {
        elrivexGameManager.getInstance().PlayMusic(AudioType.other, rightaudio);
        // Cur_obj is still the dropped stone here, because StartCoroutine runs this body up to its
        // first yield before Update clears Cur_obj.
        Destroy(Cur_obj);
        i_energy++;
        StartCoroutine(energybar.AddFillAmount(i_energy / f_energy));
        yield return ShellLetter.ShowLetter_r();
        yield return ShellLetter.ExitLetter();
        // A spawn point that still holds one child has the unused stone, which is removed before
        // the next round spawns two new ones.
        for (int i = 0; i < letterCreatPos.Length; i++)
        {
            if (letterCreatPos[i].childCount==1)
            {
                Destroy(letterCreatPos[i].GetChild(0).gameObject);
            }
        }
        // m_index 0 to 4 moves on to the next letter; at 5 the round loop is told to stop.
        if (ShellLetter.m_index<5)
        {
            ShellLetter.m_index++;
        }else if (ShellLetter.m_index==5)
        {
            b_UpdtateVoice = false;
        }
        b_wait = false;
    }

    private void LateUpdate()
    {
        if (ismove)
        {
            if (lastmouseposition != Vector3.zero)
            {
                // The stone follows the pointer by its world-space change since the last frame, so
                // it keeps its offset from the pointer instead of jumping to it.
                Vector3 delta = (Camera.main.ScreenToWorldPoint(Input.mousePosition) - lastmouseposition);
                if (Cur_obj != null)
                {
                    Cur_obj.transform.position = Cur_obj.transform.position + delta;
                }
                
            }
           
            lastmouseposition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        }
    }

    IEnumerator UpdateVoice()
    {
        elrivexGameManager.getInstance().PlayMusic(AudioType.voice, RobotVoice22);
        yield return new WaitForSeconds(RobotVoice22.length);

        if (elrivexGameManager.getInstance().PermanentData.LevelLock[442])
        {
            ButtonSkip.AddListenerFun(ButtonSkipFuc);
        }

        while (b_UpdtateVoice)
        {
            yield return ShellLetter.ShowLetter_l();
            CurName = ShellLetter.GetLetterRname();
            /*生成石头*/
            int[] _index = elrivexGameManager.getInstance().GetRandoms(2, 0, 2);
            GameObject stone = null;
            // Only "ao" and "ou" spawn a correct stone; for any other name stone stays null and the
            // SetParent below throws.
            if (CurName.Equals("ao"))
                stone = Instantiate(stone_ao);
            else if (CurName.Equals("ou"))
                stone = Instantiate(stone_ou);
            stone.transform.SetParent(letterCreatPos[_index[0]]);
            stone.transform.SetLocalPositionXY();
            stone = Instantiate(stone_iu);
            stone.transform.SetParent(letterCreatPos[_index[1]]);
            stone.transform.SetLocalPositionXY();

            yield return ShellLetter.PlayVoice();
            //可以玩家按石头了
            b_wait = true;
            // Waits until IsRight clears b_wait; a wrong drop leaves it set, so the same round
            // goes on.
            while (b_wait)
            {
                yield return null;
            }
        }

        ButtonSkip.RemoveAllListenerFun();
        energybar.SetActive(false);
        yield return ShellLetter.shellExit();

        ButtonBack.RemoveListenerFun();
        // Unlocks and saves only on the first completion.
        if (!elrivexGameManager.getInstance().PermanentData.LevelLock[442])
        {
            elrivexGameManager.getInstance().PermanentData.LevelLock[442] = true;
            elrivexGameManager.getInstance().SavePermanentData();
        }
        dog.PlayAnimation(new DogState(D_Type.type_z, d_st.HappyTalk_z, Direct.right));
        elrivexGameManager.getInstance().PlayMusic(AudioType.voice, DogVoice22);
        yield return new WaitForSeconds(DogVoice22.length);
        dog.PlayAnimation(new DogState(D_Type.type_z, d_st.Happy_z, Direct.right));
        // Unlike ButtonSkipFuc, this path loads through the coroutine overload with a 1f argument,
        // after the dog's happy pose is set.
        StartCoroutine(elrivexGameManager.getInstance().LoadScene("elrivex_Scene443", 1f));
    }
}
