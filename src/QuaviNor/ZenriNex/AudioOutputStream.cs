namespace QuaviNor.ZenriNex
{
    /// <summary>
    /// Adds format and frame counters to the file output stream; the frame counters are only read
    /// here, never set.
    /// </summary>
    public class AudioOutputStream : OutputStream
    {
	#region Protected Members

		/// <summary>
		/// The audio format of the stream.
		/// </summary>
		protected AudioFormat format;

		/// <summary>
		/// The number of Frames
		/// </summary>
		protected long frameLength;

		/// <summary>
		/// Current Frame Position
		/// </summary>
		protected long framePos;
		/// <summary>
		/// The Frame Size
		/// </summary>
		protected int frameSize;

	#endregion



	#region public Methonds

		public AudioOutputStream(AudioFormat audioFormat, string file) : base(audioFormat, file)
			{
			format = audioFormat;
			}

		/// <summary>
		/// Gets the AudioFormat.
		/// </summary>
		/// <returns>Returns the AudioFormat.</returns>
		public AudioFormat getFormat()
			{               
			return format;
			}

		/// <summary>
		/// Gets the frame length.
		/// </summary>
		/// <returns>Returns the number of frames</returns>
		public long getFrameLength()
			{
			// Frame count, not bytes; bytes would be frameLength times frameSize, e.g. 100 frames
			// of 4 bytes is 400.
			return frameLength;
			}

	#endregion


    }
}
