/*
 * Event payload holding a message identifier, an integer and a text, each stored unchanged in a
 * public field.
 */
using System;

namespace QuaviNor
{
	public class YEventMessageArgs : EventArgs
	{
		public int messageID;
		public int messageInteger;
		public string messageText;

		public YEventMessageArgs(int messageID, int messageInteger, string messageText)
		{
			this.messageID = messageID;
			this.messageInteger = messageInteger;
			this.messageText = messageText;
		}
	}
}
