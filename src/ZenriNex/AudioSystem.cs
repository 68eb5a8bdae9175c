/*
 * Opens a sound file through AudioInputStream's file-taking constructor.
 */
using System;

namespace ZenriNex
{
    public class AudioSystem
    {
        public static AudioInputStream getAudioInputStream(String audioFile)
        {
            return new AudioInputStream(audioFile);
        }
    }
}
