/*
 * Shows a modal FormMsgBox kept above other windows, then disposes it once it closes.
 */
using System.Windows.Forms;

namespace QuaviNor.GUI
{
	public class YMessageBox
	{
		public static void Show(string msg, string title)
		{
            FormMsgBox msgbox = new FormMsgBox(msg, title);
            msgbox.TopMost = true;
            msgbox.ShowDialog();
            msgbox.Dispose();

        }
    }
}
