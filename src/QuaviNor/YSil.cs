using System.Threading;

namespace QuaviNor
{
    /// <summary>
    /// Runs a ThreadStart or a YRunnable's Run on a background thread of its own.
    /// </summary>
    public class YSil
    {
        Thread thread;

        public YSil(ThreadStart start)
        {
            thread = new Thread(start);
            // Background, so a running YSil does not keep the process alive.
            thread.IsBackground = true;
        }

        public YSil(YRunnable runnable) : this(new ThreadStart(runnable.Run)) { }

        public void Start() { thread.Start(); }

        public static void Sleep(int milliseconds)
        {
            Thread.Sleep(milliseconds);
        }
    }
}
