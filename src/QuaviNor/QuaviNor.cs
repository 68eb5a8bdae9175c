/*
 * Records audio from an input device and writes audio to files. QuaviNorRecorder runs on a YSil
 * thread once Start is called: Run creates a Recorder, and RecordLoop opens the device chosen in
 * the profile, reads blocks of about 1/30 s, computes left and right peaks and raises
 * Notify_DataEvent for each block. It then drains what remains, closes the device and raises
 * Notify_DoneEvent. FileWrite picks a container from the file extension, writes WAV and AIFF
 * headers with placeholder sizes that Close patches, and hands VOX, MP3 and WMA to YFile.
 */
using System;
using System.IO;
using System.Reflection.Emit;
using Microsoft.Win32;
using System.Threading;
using System.Net.Sockets;
using System.Net;

namespace QuaviNor
{
    public class QuaviNorRecorder : YRunnable
    {
        #region *===Variables===
        private YEventWaveInDataArgs ea;
        YSil sil;
        YProfile profile;
        /// <summary>
        /// Peak levels filled by GetPeaks2, index 0 for left and 1 for right, reused for every
        /// block.
        /// </summary>
        int[] VU;
        bool stop;
        public bool bBigEndian = false;
        QuaviNor.ZenriNex.AudioFormat audioFormat = null;
        Recorder recorder = null;
        #endregion

        #region *===Constructor===
        public QuaviNorRecorder(YProfile profile, QuaviNor.ZenriNex.AudioFormat audioFormat)
		{
            this.profile = profile;
            this.audioFormat = audioFormat;
			VU = new int[2];
			// One args object serves every data event, and its fields are overwritten for each
			// block.
			ea=new YEventWaveInDataArgs();
		}
        #endregion

        #region *===Run===
        public void Run() {
			// The recorder is created and disposed on the worker thread, and disposal comes only
			// after RecordLoop has drained and closed it.
			recorder=new Recorder();
			RecordLoop();
			recorder.Dispose();
        }
        #endregion

        #region *===getProgress===
        public int getProgress() {
			// Always 0, so every callback's pos is 0.
			return 0;
        }
        #endregion

        #region *===Start===
        public void Start()
		{
			// Each call starts a new worker that runs Run.
			sil=new YSil(new ThreadStart(Run));
			sil.Start();
		}
        #endregion

        #region *===Stop===
        /// <summary>
        /// Before Run has created the recorder on the worker thread, the flag alone ends the loop
        /// at once.
        /// </summary>
        public void Stop()
		{
			stop=true;
			if (recorder != null) recorder.stop();
		}
        #endregion

        #region *===RecordLoop===
        private void RecordLoop()
		{
            int Length=0;
			// Gives about 1/30 s of frames: at 44100 Hz with a 4-byte frame, 44100/30 = 1470
			// frames (integer division), which is 5880 bytes.
			int bufferSize=audioFormat.getFrameSize()*(audioFormat.getSampleRate()/30);
			byte[] abTempBuffer=new byte[bufferSize];
            // With the default true, device -1 is passed; otherwise the device is waveInDeviceId
            // from the profile, which defaults to 0.
            bool bWindowsDefault = profile.GetBool("UseWindowsDefaultWaveInDevice", true);
            if (bWindowsDefault)
            {
                recorder.open(-1, audioFormat.getChannels(), audioFormat.getSampleRate(), audioFormat.getSampleSizeInBits());
            }
            else
            {
                recorder.open(profile.GetInt("waveInDeviceId", 0), audioFormat.getChannels(), audioFormat.getSampleRate(), audioFormat.getSampleSizeInBits());
            }
			recorder.start();
			CallBackParam cbp;
			cbp=new CallBackParam();
			// The loop ends on the stop flag or when readBLIO returns -1; a zero-length read just
			// loops again.
			while(!stop && Length != -1)
			{
				Length=recorder.readBLIO(abTempBuffer);
				if (Length > 0 && Notify_DataEvent != null)
				{
                    // Peaks are computed only when Notify_DataEvent has a handler; without one,
                    // blocks are read and dropped.
                    ZenriNex.Native.GetPeaks2(abTempBuffer, Length, VU);
					cbp.left=VU[0];
					cbp.right=VU[1];
					cbp.pos=getProgress();
                        ea.p1=abTempBuffer;
						ea.p2=Length;
						ea.p3=cbp;
						// The sender is the shared buffer, and only its first Length bytes belong
						// to this block; the next read overwrites it, so handlers must copy
						// whatever they keep.
						Notify_DataEvent(abTempBuffer, ea);
				}
			}

			// readRemain returns what the recorder still holds, and that is sent as one last block
			// before close.
			abTempBuffer=recorder.readRemain();
			Length=abTempBuffer.Length;
            if (Length > 0 && Notify_DataEvent != null)
			{
                ZenriNex.Native.GetPeaks2(abTempBuffer, Length, VU);
				cbp.left=VU[0];
				cbp.right=VU[1];
				cbp.pos=getProgress();
                    ea.p1=abTempBuffer;
					ea.p2=Length;
					ea.p3=cbp;
					Notify_DataEvent(abTempBuffer, ea);
			}
			recorder.close();
			// Raised on the worker thread after the device is closed.
			if (Notify_DoneEvent != null)
            { this.Notify_DoneEvent(this, EventArgs.Empty); }
        }
        #endregion

        public event EventHandler Notify_DataEvent;

		public event EventHandler Notify_DoneEvent;
    }

    public class FileWrite
    {
        #region *===Variables===
        private bool opened = false;
        private string OpenFileName = string.Empty;
        private FileStream fw = null;
        private BinaryWriter bw = null;
        private FileType fileType;
        /// <summary>
        /// Header values for the open file; for AIFF, Close uses nBlockAlign to count frames.
        /// </summary>
        private WAVEFORMATEX wfx;
        #endregion

        #region *===Constructor===
        public FileWrite(){}
        #endregion

        #region *===Open===
        public void Open(string filename, ushort nChannels, uint nSamplesPerSec, ushort wBitsPerSample,uint bitrate)
		{
            // For example, 16-bit stereo at 44100 Hz gives nBlockAlign (16/8)*2 = 4 and
            // nAvgBytesPerSec 4*44100 = 176400.
            wfx.nBlockAlign=(ushort)((wBitsPerSample/8)*nChannels);
            wfx.nChannels=nChannels;
            wfx.nSamplesPerSec=nSamplesPerSec;
            wfx.nAvgBytesPerSec=wfx.nBlockAlign*wfx.nSamplesPerSec;
            wfx.wBitsPerSample=wBitsPerSample;
            wfx.wFormatTag=1;//WAVE_FORMAT_PCM;
            wfx.cbSize=0;
            // The field itself is passed by ref, so the second Open receives the values just
            // filled.
            Open(filename, ref wfx,bitrate);
		}

        public void Open(string filename, ref WAVEFORMATEX wfx,uint bitrate)
		{
			this.wfx=wfx;
			OpenFileName=filename;
			// The extension is compared case-insensitively. An unlisted extension leaves opened
			// unchanged, so a new or closed writer then ignores Write.
			if(Path.GetExtension(filename).ToLower()==".vox")
			{
				fileType=FileType.VOX;
				opened=YFile.FileWriteOpenVOXFile(filename,wfx);
			}
			else if(Path.GetExtension(filename).ToLower()==".aif")
			{
				fileType=FileType.AIFF;
				fw=new FileStream(OpenFileName, FileMode.Create, FileAccess.ReadWrite);
				bw=new BinaryWriter(fw);

				byte[] FORMBuffer={0x46, 0x4F, 0x52, 0x4D, 0xFF, 0xFF, 0xFF, 0xFF};
				byte[] COMMBuffer={0x41, 0x49, 0x46, 0x46, 0x43, 0x4F, 0x4D, 0x4D, 0, 0, 0, 18};

				// The header is 54 bytes: 8 and 12, then 2 for channels, 4 for the frame count
				// written as 0 at offset 22, 2 for bits, 10 for the rate, and 16 starting at
				// offset 38. Close patches offsets 4, 22 and 42.
				bw.Write(FORMBuffer, 0, 8);
				bw.Write(COMMBuffer, 0, 12);

				bw.Write(YAPI.BigStream((short)wfx.nChannels), 0, 2);
				bw.Write(YAPI.BigStream(0), 0, 4);
				bw.Write(YAPI.BigStream((short)wfx.wBitsPerSample), 0, 2);
                // The sample rate takes ten bytes, the 80-bit extended float that the AIFF sample
                // rate field uses.
                bw.Write(YAPI.IeeeExtended((int)wfx.nSamplesPerSec), 0, 10);
				byte[] SSNDBuffer={0x53, 0x53, 0x4E, 0x44, 0xFF, 0xFF, 0xFF, 0xFF, 0, 0, 0, 0, 0, 0, 0, 0};
				bw.Write(SSNDBuffer, 0, 16);

				opened=true;
			}
			else if(Path.GetExtension(filename).ToLower()==".wav")
			{
				fileType=FileType.WAV;
				byte[] RIFFBuffer={0x52, 0x49, 0x46, 0x46, 0xFF, 0xFF, 0xFF, 0xFF};
				byte[] WAVEBuffer={0x57, 0x41, 0x56, 0x45, 0x66, 0x6D, 0x74, 0x20, 0x10, 0, 0, 0};
				byte[] DATABuffer={0x64, 0x61, 0x74, 0x61, 0xFF, 0xFF, 0xFF, 211};
				fw=new FileStream(OpenFileName, FileMode.Create, FileAccess.ReadWrite);
				bw=new BinaryWriter(fw);

				// The header is 44 bytes, matching what Close subtracts; the placeholder bytes at
				// offsets 4 and 40 are patched there.
				bw.Write(RIFFBuffer);
				bw.Write(WAVEBuffer);
				bw.Write(wfx.wFormatTag);
				bw.Write(wfx.nChannels);
				bw.Write(wfx.nSamplesPerSec);
				bw.Write(wfx.nAvgBytesPerSec);
				bw.Write(wfx.nBlockAlign);
				bw.Write(wfx.wBitsPerSample);
				bw.Write(DATABuffer);
				opened=true;

			}
			else if(Path.GetExtension(filename).ToLower()==".mp3")
			{
				fileType=FileType.MP3;
				opened=YFile.FileWriteOpenMP3File(filename, wfx, bitrate);

			}
			else if(Path.GetExtension(filename).ToLower()==".wma")
			{
                uint wmaBitRate = 0;
                switch (bitrate)
                {
                    // Bit rates map to the index passed to YFile: 128 gives 5, and any rate not
                    // listed, such as 112, gives 0.
                    case 320:wmaBitRate = 1;break;
                    case 256:wmaBitRate = 2;break;
                    case 192:wmaBitRate = 3;break;
                    case 160:wmaBitRate = 4;break;
                    case 128:wmaBitRate = 5;break;
                    case 96:wmaBitRate = 6;break;
                    case 80:wmaBitRate = 7;break;
                    case 64:wmaBitRate = 8;break;
                    case 48:wmaBitRate = 9;break;
                    case 32:wmaBitRate = 11;break;
                    case 20:wmaBitRate = 13;break;
                    case 16:wmaBitRate = 16;break;
                    case 12:wmaBitRate = 19;break;
                    case 10:wmaBitRate = 23;break;
                    case 8:wmaBitRate = 25;break;
                    case 5:wmaBitRate = 27;break;
                    case 4:wmaBitRate = 28;break;
                    default:
                        wmaBitRate = 0;
                        break;
                }
				fileType=FileType.WMA;
                opened = YFile.FileWriteOpenWMAFile(filename, ref wfx, wmaBitRate);

			}
		}

        public string GetOpenFileName()
		{
			return OpenFileName;
		}
        #endregion

        #region *===Close===
        public int Close()
		{
            opened=false;
			if(fileType==FileType.WAV)
			{
				long fileLength=fw.Length;
                // For example, 1000 data bytes make a 1044-byte file: the RIFF size is 1036 and
                // the data size 1000.
                uint riffSize=(uint)(fileLength-8);
                uint dataSize=(uint)(fileLength-44);
                bw.BaseStream.Position=4;
                bw.Write(riffSize);//надо 8 последних байт
                bw.BaseStream.Position=40;
                bw.Write(dataSize);//надо 36 последних байт
				bw.Flush();
				bw.Close();
				fw.Close();
			}
			else if(fileType==FileType.AIFF)
			{
				//4 bytes 
                bw.BaseStream.Position=4;
                // For example, 4000 data bytes of 16-bit stereo make a 4054-byte file: form size
                // 4046, frame count (4054-54)/4 = 1000, and sound-data size 4008.
                int formSize=(int)(fw.Length-8);
                bw.Write(YAPI.BigStream(formSize)); 
                bw.BaseStream.Position=22;
                bw.Write(YAPI.BigStream((int)((fw.Length-54)/wfx.nBlockAlign)));
                bw.BaseStream.Position=42;
                int ssndSize=(int)(fw.Length-46);
                bw.Write(YAPI.BigStream(ssndSize));

				bw.Flush();
				bw.Close();
				fw.Close();
			}
            else
			{
				// VOX, MP3 and WMA files are closed through YFile.
				YFile.FileWriteCloseFile();
			}
			OpenFileName="";
			// Always returns 1.
			return 1;
		}
        #endregion

        #region *===Write===
        public void Write(byte[] data, int size)
        {
            if (!opened) return;

            // For AIFF, samples are converted in place across the whole array, not just the first
            // size bytes, so the caller's buffer is changed.
            if (fileType == FileType.AIFF)
            {
                //convert little big endian
                if (wfx.wBitsPerSample == 16) YAPI.SwapLittleBigStream(data);
                else if (wfx.wBitsPerSample == 8) YAPI.ConvertSignedUnsiged8Bit(data, true);
                bw.Write(data, 0, size);
            }
            else if (fileType == FileType.WAV)
                bw.Write(data, 0, size);
            else YFile.FileWriteDataFunc(data, size);
        }
        #endregion
    }
}
