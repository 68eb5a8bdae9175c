/*
 * Declares two internal classes, Mixer and LineListener, each with only an empty constructor.
 */
using System.Windows.Forms;

/*--------------------------------------------------------
				Mixer classes
--------------------------------------------------------*/
namespace QuaviNor.ZenriNex
{
	class Mixer
	{
		public Mixer()
		{
		}

	}

	class LineListener
	{
		public LineListener()
		{
		}
	}
}
