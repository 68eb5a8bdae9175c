/*
 * Wraps Windows multimedia calls and a native mixer library in static methods for listing sound
 * devices and driving mixer controls. The winmm imports give device counts and fill capability
 * structures, which the managed helpers at the end read on the stack to return a name, a format
 * flag or a channel count. The other imports take no mixer handle, so they act on whatever mixer
 * the library last opened through a MixerOpenFrom call, until MixerClose. Typical use walks
 * destinations, their source lines and those lines' controls, then sets a volume, mute or selected
 * item by control ID.
 */
using System;
using System.Runtime.InteropServices;

namespace QuaviNor
{
    /// <summary>
    /// Mixer, PlayBack or Recording
    /// </summary>
    public sealed class Mixer
    {
        private const string dll = "QuaviNor.Wave.dll";

        private const int WAVE_FORMAT_4S16 = 0x00000800;

        /// <summary>
        /// Device IDs run from zero to one less than the count from waveOutGetNumDevs, and cbwoc
        /// must be the size of the structure pwoc points to.
        /// </summary>
        [DllImport("winmm.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public unsafe static extern uint waveOutGetDevCapsW(
            uint uDeviceID,
            tagWAVEOUTCAPSW* pwoc,
            uint cbwoc);
        [DllImport("winmm.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern uint waveOutGetNumDevs();
        [DllImport("winmm.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public unsafe static extern uint waveInGetDevCapsW(
            uint uDeviceID,
            tagWAVEINCAPSW* pwic,
            uint cbwic);
        [DllImport("winmm.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern uint waveInGetNumDevs();
        [DllImport(dll)]
        public static extern UInt32 MixerGetNumDevs();
        [DllImport(dll)]
        public static extern Int32 MixerOpenFromMixerId(UInt32 mixerId);
        [DllImport(dll)]
        public static extern Int32 MixerOpenFromWaveOutId(UInt32 waveOutId);
        [DllImport(dll)]
        public static extern Int32 MixerOpenFromWaveInId(UInt32 waveInId);
        [DllImport(dll)]
        public static extern Int32 MixerOpenFromWaveInHandle(UInt32 waveInHandle);
        [DllImport(dll)]
        public static extern Int32 MixerClose();
        [DllImport(dll)]
        [return: MarshalAs(UnmanagedType.LPWStr)]
        public static extern string MixerDeviceName();
        [DllImport(dll)]
        public static extern UInt32 MixerNumDestinations();
        [DllImport(dll)]
        [return: MarshalAs(UnmanagedType.LPWStr)]
        public static extern string MixerDestinationName(UInt32 num);
        [DllImport(dll)]
        public static extern UInt32 MixerDestinationNumConnections(UInt32 num);
        [DllImport(dll)]
        public static extern UInt32 MixerDestinationLineID(UInt32 num);
        /// <summary>
        /// A source is addressed by destination index plus a source index below
        /// MixerDestinationNumConnections for that destination; line IDs from here and from
        /// MixerDestinationLineID feed MixerSourceName and MixerSourceNumControlsFromLineID.
        /// </summary>
        [DllImport(dll)]
        public static extern UInt32 MixerSourceLineID(UInt32 dst, UInt32 source);
        [DllImport(dll)]
        [return: MarshalAs(UnmanagedType.LPWStr)]
        public static extern string MixerSourceName2(UInt32 dst, UInt32 source);
        [DllImport(dll)]
        public static extern UInt32 MixerSourceType(UInt32 dst, UInt32 source);
        [DllImport(dll)]
        [return: MarshalAs(UnmanagedType.LPWStr)]
        public static extern string MixerSourceName(UInt32 lineid);
        [DllImport(dll)]
        public static extern UInt32 MixerSourceNumControls(UInt32 dst, UInt32 source);
        /// <summary>
        /// Takes a line ID, its control count from MixerSourceNumControlsFromLineID and an index
        /// below that count; the returned ID is what the name, type, select, volume and mute calls
        /// expect.
        /// </summary>
        [DllImport(dll)]
        public static extern UInt32 MixerControlID(UInt32 lineid, UInt32 numcontrols, UInt32 index);
        [DllImport(dll)]
        [return: MarshalAs(UnmanagedType.LPWStr)]
        public static extern string MixerControlName(UInt32 controlid);
        [DllImport(dll)]
        [return: MarshalAs(UnmanagedType.LPWStr)]
        public static extern string MixerControlType(UInt32 controlid);
        [DllImport(dll)]
        public static extern UInt32 MixerSourceNumControlsFromLineID(UInt32 lineid);
        [DllImport(dll)]
        public static extern UInt32 MixerDestinationNumControls(UInt32 num);
        [DllImport(dll)]
        public static extern UInt32 MixerSelectSourceControl(UInt32 controlid,
            [MarshalAs(UnmanagedType.LPWStr)]string item);
        [DllImport(dll)]
        public static extern UInt32 MixerControlMultipleItems(UInt32 controlid);
        [DllImport(dll)]
        public static extern UInt32 MixerSetVolume(UInt32 controlid, UInt32 dwValue);
        [DllImport(dll)]
        public static extern UInt32 MixerMuteSwitch(UInt32 controlid, bool bMute);
        [DllImport(dll)]
        public static extern bool MixerGetMuteSwitch(UInt32 controlid);

        public unsafe static uint MixerwaveOutGetNumDevs()
        {
            return waveOutGetNumDevs();
        }
        public unsafe static string MixerwaveOutDeviceName(UInt32 num)
        {
            tagWAVEOUTCAPSW woc;
            // Passing sizeof tells the native call how much of the stack structure it may fill;
            // taking the address of a local needs the unsafe context.
            waveOutGetDevCapsW(num, &woc, (UInt32)sizeof(tagWAVEOUTCAPSW));
            // woc lives on the stack, so the name is copied into a managed string before the
            // method returns. PtrToStringUni reads UTF-16, matching the W call on every platform.
            return Marshal.PtrToStringUni((IntPtr)(&woc.szPname_32));
        }
        public unsafe static uint MixerwaveInGetNumDevs()
        {
            return waveInGetNumDevs();
        }
        public unsafe static string MixerwaveInDeviceName(UInt32 num)
        {
            tagWAVEINCAPSW wic;
            waveInGetDevCapsW(num, &wic, (UInt32)sizeof(tagWAVEINCAPSW));
            return Marshal.PtrToStringUni((IntPtr)(&wic.szPname_32));
        }

        public unsafe static uint MixerwaveInDeviceFormats(UInt32 num)
        {
            tagWAVEINCAPSW wic;
            waveInGetDevCapsW(num, &wic, (UInt32)sizeof(tagWAVEINCAPSW));
            // Tests one bit of the dwFormats mask and collapses it to 1 or 0: for example
            // 0x00000801 masked with 0x00000800 leaves 0x800, so the method returns 1.
            if ((wic.dwFormats & WAVE_FORMAT_4S16) == 0) return 0;
            else return 1;
        }

        public unsafe static UInt16 MixerwaveInDeviceNumChannels(UInt32 num)
        {
            tagWAVEINCAPSW wic;
            waveInGetDevCapsW(num, &wic, (UInt32)sizeof(tagWAVEINCAPSW));
            return wic.wChannels;
        }
    }
}
