// Stand-in for Unity's engine (UnityEngine): AudioClip, AudioSource (plays in game time), AudioListener and AudioType.
using System;
using System.Text;

namespace UnityEngine
{
	public enum AudioType
	{
		UNKNOWN = 0,
		MPEG = 13,
		WAV = 20,
	}

	public sealed class AudioClip : Object
	{
		int samplesValue;
		int frequencyValue = 44100;
		int channelsValue = 2;

		public float length => frequencyValue > 0 ? (float)samplesValue / frequencyValue : 0f;
		public int samples => samplesValue;
		public int frequency => frequencyValue;
		public int channels => channelsValue;

		// Stand-in factory (not Unity's AudioClip.Create): a silent clip of the given length.
		public static AudioClip Create(string name, float lengthSeconds, int frequency = 44100, int channels = 2)
		{
			return new AudioClip { name = name, frequencyValue = frequency, channelsValue = channels, samplesValue = (int)Math.Round(lengthSeconds * frequency) };
		}

		// Length from a RIFF/WAVE header or by counting MP3 (MPEG layer III) frames; length 0 for anything else.
		internal static AudioClip FromBytes(string name, byte[] data)
		{
			var clip = new AudioClip { name = name, samplesValue = 0 };
			if (data == null || data.Length < 12)
				return clip;
			if (Encoding.ASCII.GetString(data, 0, 4) != "RIFF" || Encoding.ASCII.GetString(data, 8, 4) != "WAVE")
			{
				ReadMp3(clip, data);
				return clip;
			}
			int blockAlign = 0;
			int i = 12;
			while (i + 8 <= data.Length)
			{
				string id = Encoding.ASCII.GetString(data, i, 4);
				int size = BitConverter.ToInt32(data, i + 4);
				if (id == "fmt " && i + 24 <= data.Length)
				{
					clip.channelsValue = BitConverter.ToInt16(data, i + 10);
					clip.frequencyValue = BitConverter.ToInt32(data, i + 12);
					blockAlign = BitConverter.ToInt16(data, i + 20);
				}
				else if (id == "data" && blockAlign > 0)
				{
					clip.samplesValue = size / blockAlign;
					break;
				}
				if (size < 0)
					break;
				i += 8 + size + (size & 1);
			}
			return clip;
		}

		static readonly int[] mpeg1Bitrates = { 0, 32, 40, 48, 56, 64, 80, 96, 112, 128, 160, 192, 224, 256, 320 };
		static readonly int[] mpeg2Bitrates = { 0, 8, 16, 24, 32, 40, 48, 56, 64, 80, 96, 112, 128, 144, 160 };
		static readonly int[] mpeg1Rates = { 44100, 48000, 32000 };

		static void ReadMp3(AudioClip clip, byte[] d)
		{
			int i = 0;
			if (d[0] == 'I' && d[1] == 'D' && d[2] == '3')   // skip an ID3v2 tag
				i = 10 + ((d[6] & 0x7F) << 21 | (d[7] & 0x7F) << 14 | (d[8] & 0x7F) << 7 | (d[9] & 0x7F));
			long samples = 0;
			while (i + 4 <= d.Length)
			{
				int version = (d[i + 1] >> 3) & 3;   // 3: MPEG-1, 2: MPEG-2, 0: MPEG-2.5
				int bitrateIndex = d[i + 2] >> 4, rateIndex = (d[i + 2] >> 2) & 3;
				bool header = d[i] == 0xFF && (d[i + 1] & 0xE0) == 0xE0 && version != 1 && ((d[i + 1] >> 1) & 3) == 1
					&& bitrateIndex != 0 && bitrateIndex != 15 && rateIndex != 3;
				if (!header)
				{
					i++;
					continue;
				}
				bool mpeg1 = version == 3;
				int rate = mpeg1Rates[rateIndex] >> (mpeg1 ? 0 : version == 2 ? 1 : 2);
				int bitrate = (mpeg1 ? mpeg1Bitrates : mpeg2Bitrates)[bitrateIndex] * 1000;
				int perFrame = mpeg1 ? 1152 : 576;
				clip.frequencyValue = rate;
				clip.channelsValue = (d[i + 3] >> 6) == 3 ? 1 : 2;
				samples += perFrame;
				i += perFrame / 8 * bitrate / rate + ((d[i + 2] >> 1) & 1);
			}
			clip.samplesValue = (int)samples;
		}
	}

	public static class AudioListener
	{
		public static bool pause { get; set; }
	}

	// Plays in game time: while playing, time advances by deltaTime * pitch each frame; it stops at the clip's end.
	public sealed class AudioSource : Behaviour
	{
		float timeValue;
		bool playing;
		AudioClip clipValue;

		// Setting the clip stops the source, as the engine does.
		public AudioClip clip
		{
			get => clipValue;
			set
			{
				clipValue = value;
				Stop();
			}
		}
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool isPlaying => playing;

		public float time
		{
			get => timeValue;
			set => timeValue = Math.Max(0f, clip != null ? Math.Min(value, clip.length) : value);
		}

		public int timeSamples => clip != null ? (int)(timeValue * clip.frequency) : 0;

		// Plays from the current time (Stop and the clip's end rewind it).
		public void Play()
		{
			if (clip != null)
				playing = true;
		}

		public void Pause() => playing = false;

		public void Stop()
		{
			playing = false;
			timeValue = 0f;
		}

		// A one-shot mixes over the source without changing its clip, time or state.
		public void PlayOneShot(AudioClip clip)
		{
		}

		internal void Advance(float dt)
		{
			if (!playing || AudioListener.pause || !isActiveAndEnabled)
				return;
			timeValue += dt * pitch;
			if (clip == null || timeValue >= clip.length)
			{
				playing = false;
				timeValue = 0f;
			}
		}
	}
}
