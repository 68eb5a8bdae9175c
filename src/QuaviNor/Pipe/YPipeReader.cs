/*
 * Subclass of YPipe that passes name, channel and receiver to its base constructor.
 */
using System;

namespace QuaviNor.Pipe
{
	public class YPipeReader : YPipe
	{
		public YPipeReader(String PipeName, Byte channel, YPipeReceivable receiver)
			: base(PipeName, channel, receiver)
		{

		}
	}
}
