/*
 * Results panel for the fighter round. ShowRecord plays the panel's show animation, counts the
 * displayed score up to the scene's CurScore with a looping sound, and stores a new high score if
 * it was beaten. Only then does it hook up the again and next buttons. A click on either button
 * removes both listeners and runs ExitRecord. Next loads the select scene. Again returns every
 * tracked enemy, boss and bullet to the scene's pool and calls Elrivex_Scene444.Init for a new
 * round.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DragonBones;
namespace FireFangFighter
{
    public class ElrivexRecord : MonoBehaviour
    {
        private Animator anima;
        /// <summary>
        /// Trigger names are hashed once here, so SetTrigger does not look up strings on every
        /// call.
        /// </summary>
        private int i_Show = Animator.StringToHash("Show");
        private int i_Exit = Animator.StringToHash("Exit");

        public Button againButton;
        public Button nextButton;

        public Text HidScoreText;
        public Text CurScoreText;
        private int hidScore;
        private int curScore;

        public AudioClip selectaudio;
        public AudioClip AddScoreaudio;

        private AudioSource CurAudioSource;
        // Use this for initialization
        void Start()
        {
            CurAudioSource = GetComponent<AudioSource>();
            anima = GetComponent<Animator>();
            // The high score comes from saved permanent data. curScore starts at 0 so the counter
            // can climb from zero.
            hidScore = elrivexGameManager.getInstance().PermanentData.hidScore;
            curScore = 0;
            HidScoreText.text = hidScore.ToString();
            CurScoreText.text = curScore.ToString();
        }

        public IEnumerator ShowRecord()
        {
            // The first showing turns the Animator on instead of firing Show. Later showings fire
            // the Show trigger.
            if (!anima.enabled)
            {
                anima.enabled = true;
            }
            else anima.SetTrigger(i_Show);
            // Waits for the length of whatever state the Animator reports as current on this
            // frame.
            yield return new WaitForSeconds(anima.GetCurrentAnimatorStateInfo(0).length);
            playaudio(AddScoreaudio, true);
            // Each frame adds the largest power of ten, up to 1,000,000, that does not exceed the
            // remaining gap, so the count never overshoots. Example: 0 to 2345 adds 1000 twice,
            // 100 three times, 10 four times and 1 five times, which takes 14 frames. CurScore is
            // re-read on every pass.
            while (curScore < Elrivex_Scene444.Instance.CurScore)
            {
                if (Elrivex_Scene444.Instance.CurScore - curScore >= 1000000)
                {
                    curScore += 1000000;
                }
                else if (Elrivex_Scene444.Instance.CurScore - curScore >= 100000)
                {
                    curScore += 100000;
                }
                else if (Elrivex_Scene444.Instance.CurScore - curScore >= 10000)
                {
                    curScore += 10000;
                }
                else if (Elrivex_Scene444.Instance.CurScore - curScore >= 1000)
                {
                    curScore += 1000;
                }
                else if (Elrivex_Scene444.Instance.CurScore - curScore >= 100)
                {
                    curScore += 100;
                }
                else if (Elrivex_Scene444.Instance.CurScore - curScore >= 10)
                {
                    curScore += 10;
                }
                else
                {
                    curScore += 1;
                }
                CurScoreText.text = curScore.ToString();
                yield return null;
            }
            StopAudio();
            // Saves only when the old record is strictly beaten; an equal score saves nothing.
            if (curScore > hidScore)
            {
                hidScore = curScore;
                HidScoreText.text = hidScore.ToString();
                elrivexGameManager.getInstance().PermanentData.hidScore = hidScore;
                elrivexGameManager.getInstance().SavePermanentData();
            }
            // Listeners are attached only after counting ends, so the buttons do nothing while the
            // score is climbing.
            againButton.onClick.AddListener(againButtonClickFuc);
            nextButton.onClick.AddListener(nextButtonClickFuc);
        }

        IEnumerator ExitRecord(bool exit) //判断游戏结束后玩家是选择结束游戏还是继续游戏
        {
            anima.SetTrigger(i_Exit);
            yield return new WaitForSeconds(anima.GetCurrentAnimatorStateInfo(0).length);
            // Resetting to 0 lets the next ShowRecord count from zero again.
            curScore = 0;
            StopAudio();
            if (exit)
            {
                elrivexGameManager.getInstance().LoadScene("elrivex_Select");
            }
            else
            {
                // Each list is emptied from its end, returning each object to the pool before Init
                // starts the next round.
                while (Elrivex_Scene444.Instance.EnemyList.Count > 0)
                {
                    Elrivex_Scene444.Instance.GetPool().GameObjectPoolSetInfo(Elrivex_Scene444.Instance.EnemyList[Elrivex_Scene444.Instance.EnemyList.Count - 1]);
                    Elrivex_Scene444.Instance.EnemyList.RemoveAt(Elrivex_Scene444.Instance.EnemyList.Count - 1);
                }
                while (Elrivex_Scene444.Instance.EnemyBossList.Count > 0)
                {
                    Elrivex_Scene444.Instance.GetPool().GameObjectPoolSetInfo(Elrivex_Scene444.Instance.EnemyBossList[Elrivex_Scene444.Instance.EnemyBossList.Count - 1]);
                    Elrivex_Scene444.Instance.EnemyBossList.RemoveAt(Elrivex_Scene444.Instance.EnemyBossList.Count - 1);
                }
                while (Elrivex_Scene444.Instance.EnemyBulletList.Count > 0)
                {
                    Elrivex_Scene444.Instance.GetPool().GameObjectPoolSetInfo(Elrivex_Scene444.Instance.EnemyBulletList[Elrivex_Scene444.Instance.EnemyBulletList.Count - 1]);
                    Elrivex_Scene444.Instance.EnemyBulletList.RemoveAt(Elrivex_Scene444.Instance.EnemyBulletList.Count - 1);
                }
                Debug.Log(Elrivex_Scene444.Instance.EnemyList.Count);
                Elrivex_Scene444.Instance.Init();
            }
        }

        private void againButtonClickFuc()
        {
            playaudio(selectaudio, false);
            // Removing both listeners means a second click on either button cannot start another
            // ExitRecord.
            againButton.onClick.RemoveListener(againButtonClickFuc);
            nextButton.onClick.RemoveListener(nextButtonClickFuc);
            StartCoroutine(ExitRecord(false));
        }

        private void nextButtonClickFuc()
        {
            playaudio(selectaudio, false);
            nextButton.onClick.RemoveListener(nextButtonClickFuc);
            againButton.onClick.RemoveListener(againButtonClickFuc);
            StartCoroutine(ExitRecord(true));
        }
        private void playaudio(AudioClip _clip, bool loop)
        {
            // One AudioSource is shared, so a new clip replaces whatever was playing.
            CurAudioSource.clip = _clip;
            CurAudioSource.loop = loop;
            CurAudioSource.Play();
        }
        private void StopAudio()
        {
            // Also clears the clip and the loop flag, so the next playaudio starts from a clean
            // source.
            CurAudioSource.Stop();
            CurAudioSource.clip = null;
            CurAudioSource.loop = false;
        }
    }
}
