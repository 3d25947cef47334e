/*
 * Pooled one-shot effect. play starts the particle system, starts the sound if an AudioSource is
 * present, and begins a countdown. Update returns the object to the scene's pool when deleteTime
 * runs out. It then restores deleteTime from deleteTimeMax so the reused object gets the full time
 * again.
 */
using UnityEngine;
namespace FireFangFighter
{
    public class ParticelBase : MonoBehaviour
    {
        public float deleteTime; //销毁时间
        private bool btime = false;
        private float deleteTimeMax;
        public ParticleSystem curparticle;
        public AudioSource curaudio;
        void Start()
        {
            // deleteTimeMax keeps the configured time so the countdown can be restored for the next
            // play.
            deleteTimeMax = deleteTime;
            curparticle = GetComponent<ParticleSystem>();
            curaudio = GetComponent<AudioSource>();
        }
        public void play()
        {
            btime = true;
            curparticle.Play();
            // The AudioSource is optional; without one the effect plays silently.
            if (curaudio != null)
            {
                curaudio.Play();
            }
        }
        void Update()
        {
            if (btime)
            {
                deleteTime -= Time.deltaTime;
                if (deleteTime <= 0)
                {
                    // The countdown stops before the object goes back to the pool, so it is not
                    // returned twice.
                    btime = false;
                    deleteTime = deleteTimeMax;
                    Elrivex_Scene444.Instance.GetPool().GameObjectPoolSetInfo(gameObject);
                }
            }
        }
    }
}
