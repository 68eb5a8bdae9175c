/*
 * Subclass of YPipe whose constructor passes only name and channel to the base.
 */
using System;

namespace QuaviNor.Pipe
{
	public class YPipeWriter : YPipe
	{
		public YPipeWriter(String PipeName, Byte channel)
			: base(PipeName, channel)
		{
		}
	}
}
