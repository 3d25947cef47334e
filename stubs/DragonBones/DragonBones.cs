// Stand-in for the DragonBones Unity runtime: no armature is drawn. Every animation is a blank
// clip one second long whose time runs with the player's time (Time.time).
namespace DragonBones
{
    public class AnimationState
    {
        internal const float BlankLength = 1f;
        internal float startedAt;
        internal int playTimes;
        public string name { get; internal set; }
        public float totalTime => BlankLength;

        internal float Elapsed => UnityEngine.Time.time - startedAt;
        internal bool playing => playTimes <= 0 || Elapsed < totalTime * playTimes;

        public float currentTime => playing ? Elapsed % totalTime : totalTime;
    }

    public class Animation
    {
        public AnimationState lastAnimationState { get; private set; }
        public bool isPlaying => lastAnimationState != null && lastAnimationState.playing;

        /// <summary>playTimes 0 or less loops for ever.</summary>
        public AnimationState Play(string animationName = null, int playTimes = -1)
        {
            lastAnimationState = new AnimationState { name = animationName ?? lastAnimationState?.name, startedAt = UnityEngine.Time.time, playTimes = playTimes };
            return lastAnimationState;
        }
    }

    public class UnityArmatureComponent : UnityEngine.MonoBehaviour
    {
        readonly Animation armatureAnimation = new Animation();
        public int sortingOrder;
        public Animation animation => armatureAnimation;
    }
}
