// Stand-in of the engine: UnityEngine.Video.VideoPlayer. Clips are art and are not shipped: the player is prepared on its first
// frame (prepareCompleted) and its clip has no frames, so a video ends as soon as it plays.
namespace UnityEngine.Video
{
    public sealed class VideoPlayer : MonoBehaviour
    {
        public delegate void EventHandler(VideoPlayer source);
        public delegate void ErrorEventHandler(VideoPlayer source, string message);

        public event EventHandler prepareCompleted;
        public event EventHandler seekCompleted;
        public event ErrorEventHandler errorReceived;

        bool _prepared;
        public ulong frameCount => 0;
        public long frame => 0;

        void Update()
        {
            if (_prepared) return;
            _prepared = true;
            prepareCompleted?.Invoke(this);
        }

        public void Play() { }
        public void SetDirectAudioVolume(ushort trackIndex, float volume) { }
    }
}
