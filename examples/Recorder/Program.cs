using System;
using System.Threading;
using System.Windows.Forms;
using QuaviNor;
using QuaviNor.GUI;
using QuaviNor.ZenriNex;

namespace QuaviNor.Examples
{
    /// <summary>
    /// Records a few seconds from the input device into the WAV file named on the command line,
    /// behind the licence check, then reads the file back and prints its format and length.
    /// </summary>
    static class Program
    {
        [STAThread]
        static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: Recorder.exe <file.wav>");
                return 2;
            }

            // The product's global settings, which the licence dialogs read.
            YProfile profile = new YProfile("Recorder");
            profile.WriteStringGlobal("sProductCode", "QN-REC");
            profile.WriteStringGlobal("sProductVersion", "1.0.0");
            profile.WriteStringGlobal("sPurchaseLink", "http://www.vendor.example/purchase");
            profile.StoreProfile();

            FormStart start = new FormStart(profile);
            start.message = "QuaviNor Recorder records a few seconds from the input device.\n\n"
                + "Try it first, or enter your license key.";
            if (start.ShowDialog() != DialogResult.OK)
                return 1;

            ManualResetEvent done = new ManualResetEvent(false);
            profile.Notify_DoneEvent += delegate { done.Set(); };
            YRecord record = new YRecord(profile, new AudioFormat(16, 2, 44100, false), args[0]);
            Console.WriteLine("Recording {0} ...", args[0]);
            record.Start();
            Thread.Sleep(3000);
            record.Stop();
            done.WaitOne();

            AudioInputStream recorded = new AudioInputStream(args[0]);
            AudioFormat format = recorded.getFormat();
            Console.WriteLine("{0}: {1} Hz, {2} bit, {3} channel(s), {4} bytes, {5:0.00} s", args[0],
                format.getSampleRate(), format.getSampleSizeInBits(), format.getChannels(),
                recorded.getStreamLength(), recorded.GetFileDuration() / 1e7);
            recorded.close();
            return 0;
        }
    }
}
