/*
 * Declares TargetDataLine as an InputDataLine that adds no members, so it behaves exactly as its
 * base.
 */
using QuaviNor;

namespace QuaviNor.ZenriNex
{
	public class TargetDataLine  : InputDataLine
	{
		
	}
}
