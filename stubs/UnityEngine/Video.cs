// Stand-in for UnityEngine.Video: a VideoPlayer plays a file as frames and draws no picture.
// Prepare reads the file at url: frameCount is its length in KiB (at least 1); while playing the frame
// advances by one each engine frame, up to the last frame, frameCount - 1; time is frame / 25.
using System.IO;

namespace UnityEngine.Video
{
	public enum VideoAudioOutputMode
	{
		None, AudioSource, Direct, APIOnly
	}

	public class VideoClip : Object
	{
	}

	public class VideoPlayer : Behaviour
	{
		public delegate void EventHandler(VideoPlayer source);

		public event EventHandler prepareCompleted;
		public string url = "";
		public bool isLooping;
		public ushort controlledAudioTrackCount;
		public VideoAudioOutputMode audioOutputMode;
		public Texture texture = new Texture();
		public long frame;
		public ulong frameCount;
		public bool isPlaying { get; private set; }
		public bool isPrepared { get; private set; }

		public double time
		{
			get { return (double)frame / Engine.FRAMES_PER_SECOND; }
		}

		public void Prepare()
		{
			// Preparation finishes within this call and fires prepareCompleted there, unlike
			// Unity, where Prepare is asynchronous.
			if (!File.Exists(url))
			{
				Debug.LogError("VideoPlayer cannot read " + url);
				return;
			}
			long lKiB = new FileInfo(url).Length / 1024;
			frameCount = (ulong)(lKiB < 1 ? 1 : lKiB);
			frame = 0;
			isPrepared = true;
			if (null != prepareCompleted)
			{
				prepareCompleted(this);
			}
		}

		public void Play()
		{
			if (!isPrepared)
			{
				Prepare();
			}
			isPlaying = isPrepared;
		}

		public void Pause()
		{
			isPlaying = false;
		}

		public void Stop()
		{
			isPlaying = false;
			isPrepared = false;
			frame = 0;
		}

		public void EnableAudioTrack(ushort trackIndex, bool enabled)
		{
		}

		public void SetTargetAudioSource(ushort trackIndex, AudioSource source)
		{
		}

		void Update()
		{
			if (!isPlaying)
			{
				return;
			}
			frame++;
			if (frame >= (long)frameCount)
			{
				frame = isLooping ? 0 : (long)frameCount - 1;
				isPlaying = isLooping;
			}
		}
	}
}
