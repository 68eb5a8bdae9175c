/*
 * Checks the profile classes. YProfileBasic stores typed values under keys, saves, restores and
 * deletes them by profile name, and raises message, progress and done events. YProfile restores
 * its named profile when it is constructed and adds global values that StoreProfile saves along
 * with the local ones.
 */
using System;
using Xunit;
using QuaviNor;

namespace QuaviNor.Tests
{
    public class ProfileTests
    {
        [Fact]
        public void TypedValuesAreStoredRestoredAndDeleted()
        {
            YProfileBasic profile = new YProfileBasic();
            // Deleted first, so values left by an earlier run cannot satisfy the checks.
            profile.DeleteProfile("ProfileTests.Typed");
            profile.WriteInt("waveInDeviceId", 3);
            profile.WriteDouble("gain", 0.5);
            profile.WriteString("file", "take1.wav");
            profile.WriteBool("UseWindowsDefaultWaveInDevice", false);
            // Reading with a default also keeps that default: the restored profile gives 44100 for
            // rate with no default given.
            Assert.Equal(44100, profile.GetInt("rate", 44100));
            profile.StoreProfile();

            YProfileBasic restored = new YProfileBasic();
            restored.RestoreProfile("ProfileTests.Typed");
            Assert.Equal(3, restored.GetInt("waveInDeviceId"));
            Assert.Equal(0.5, restored.GetDouble("gain"));
            Assert.Equal("take1.wav", restored.GetString("file"));
            Assert.False(restored.GetBool("UseWindowsDefaultWaveInDevice", true));
            Assert.Equal(44100, restored.GetInt("rate"));

            restored.DeleteProfile("ProfileTests.Typed");
            YProfileBasic empty = new YProfileBasic();
            empty.RestoreProfile("ProfileTests.Typed");
            // After DeleteProfile, restoring the name gives 0 for a key that had been set.
            Assert.Equal(0, empty.GetInt("waveInDeviceId"));
        }

        [Fact]
        public void ValueOfAnotherTypeGivesTheDefault()
        {
            YProfileBasic profile = new YProfileBasic();
            profile.WriteString("n", "not a number");
            // A string stored under n reads as 0 through GetInt.
            Assert.Equal(0, profile.GetInt("n"));
            // After that GetInt, GetString no longer returns the text that was written.
            Assert.Equal("", profile.GetString("n"));
            profile.WriteString("b", "yes");
            // "yes" is not read as a bool: the default true comes back, and the plain read that
            // follows gives true as well.
            Assert.True(profile.GetBool("b", true));
            Assert.True(profile.GetBool("b"));
            // A key that was never written gives the default passed in.
            Assert.Equal(7, profile.GetObject("o", 7));
        }

        [Fact]
        public void EventsReachTheirHandlers()
        {
            YProfileBasic profile = new YProfileBasic();
            string text = null;
            int progress = -1;
            bool done = false;
            // Each handler casts the EventArgs to its event's own args type.
            profile.Notify_MsgEvent += (s, e) => text = ((YEventTextArgs)e).text;
            profile.Notify_UpdateEvent += (s, e) => progress = ((YEventProgressArgs)e).progress;
            profile.Notify_DoneEvent += (s, e) => done = true;
            profile.Send_MsgEvent(this, null, "hello");
            profile.Send_UpdateEvent(this, 40);
            profile.Send_DoneEvent();
            // The handlers have already run when the Send calls return, so the values are set
            // here.
            Assert.Equal("hello", text);
            Assert.Equal(40, progress);
            Assert.True(done);
        }

        [Fact]
        public void GlobalValuesSurviveStoreAndANewProfile()
        {
            YProfile profile = new YProfile("ProfileTests.Global");
            profile.WriteString("local", "only here");
            string code = Guid.NewGuid().ToString();
            profile.WriteStringGlobal("sProductCode", code);
            profile.WriteObjectGlobal("$ExpiryDate", new DateTime(2030, 1, 2));
            profile.StoreProfile();
            // Not stored: the next YProfile restores the stored value over it.
            profile.WriteStringGlobal("sProductCode", "not stored");

            // A new YProfile of the same name restores what was stored, both local and global
            // values.
            YProfile again = new YProfile("ProfileTests.Global");
            Assert.Equal("only here", again.GetString("local"));
            Assert.Equal(code, again.GetStringGlobal("sProductCode"));
            Assert.Equal(new DateTime(2030, 1, 2), again.GetObjectGlobal("$ExpiryDate"));
            // A profile of another name does not see this one's local value.
            Assert.Equal("", new YProfile("ProfileTests.Other").GetString("local"));
        }
    }
}
