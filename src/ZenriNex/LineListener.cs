/*
 * Defines an internal class whose only member is an empty public constructor, so it holds no
 * state.
 */
namespace ZenriNex
{
	class LineListener
	{
		public LineListener()
		{
		}
	}
}
