/*
 * Holds a fixed audio format that is read only through getters. The four-argument constructor sets
 * the frame rate to the sample rate and the frame size to bits ÷ 8 × channels, using integer
 * division; for example, 16-bit stereo gives 4 bytes. The six-argument constructor stores its
 * values as given, without checking them against each other.
 */
using System;

namespace QuaviNor.ZenriNex
{
	public class AudioFormat
	{
		private int FrameRate;
		private int BitsPerSample;
		private int Channels;
		private int FrameSize;
		private int SampleRate;
		private Boolean BigEndian;

		public AudioFormat(int BitsPerSample, int Channels, int SampleRate, Boolean BigEndian)
		{
			this.FrameRate = SampleRate;
			this.BitsPerSample = BitsPerSample;
			this.Channels = Channels;
			this.FrameSize = BitsPerSample / 8 * Channels;
			this.SampleRate = SampleRate;
			this.BigEndian = BigEndian;
		}
		public AudioFormat(int FrameRate, int BitsPerSample, int Channels, int FrameSize, int SampleRate, Boolean BigEndian)
		{
			this.FrameRate = FrameRate;
			this.BitsPerSample = BitsPerSample;
			this.Channels = Channels;
			this.FrameSize = FrameSize;
			this.SampleRate = SampleRate;
			this.BigEndian = BigEndian;
		}
		public int getFrameRate()
		{
			return FrameRate;
		}
		public int getSampleSizeInBits()
		{
			return BitsPerSample;
		}
		public int getChannels()
		{
			return Channels;
		}
		public int getFrameSize()
		{
			return FrameSize;
		}
		public int getSampleRate()
		{
			return SampleRate;
		}
        public Boolean isBigEndian()
		{
			return BigEndian;
		}
	}
}
