/*
 * Declares an empty internal class with only a parameterless constructor.
 */
namespace QuaviNor.DSP
{
	class AudioFilterStream
	{
		public AudioFilterStream() {	}
	}
}
