/*
 * A runnable whose constructor starts two YSil workers over the same profile, one for GUI events
 * and one for the write queue. Run calls spawn and swallows any exception it throws.
 */
using System;

namespace QuaviNor
{
    public class YPipeSpawn : YRunnable
    {
        private YProfile profile;
        public YPipeSpawn(YProfile profile)
        {
            this.profile = profile;
            
            new YSil(new YPipeGUIEventLoop(profile)).Start();//do gui events.
            new YSil(new YPipeEventWriteQue(profile)).Start();
        }

        public void Run()
        {
            try
            {
                spawn();
            }
            catch (Exception e)
            {
                
            }
        }
        private void spawn()
        {
        }

    }
}
