/*
 * Runs the virtual run method on a background thread launched by start; subclasses override run,
 * and start can be called only once.
 */
using System.Threading;

namespace QuaviNor
{
    public class YThread
    {
        Thread thread;

        public YThread()
        {
            thread=new Thread(new ThreadStart(run));
            thread.IsBackground = true;
        }

        public virtual void run() { }

        public void SetBackground(bool b)
        {
            thread.IsBackground = b;
        }

        public void start() { thread.Start(); }
        
        public static void Sleep(int sleep) {
            Thread.Sleep(sleep);
        }
    }
}
