/*
 * Reads PCM audio from WAV and AIFF files itself and passes every other extension to YFile, so
 * callers get little-endian PCM bytes through one API. Open must be called first. It picks the
 * type from the extension, parses the header, and stores the stream, the data chunk's start and
 * size, and the duration. Read, LoopRead, GetFileDuration and Close all use these stored values.
 * Read stops at the end of the data chunk, while LoopRead wraps back to the chunk's start to keep
 * filling the buffer. AIFF bytes are converted after each read, so both containers come out in WAV
 * layout.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Data;
using System.Text;


namespace QuaviNor
{
    public class FileRead
    {
        /// <summary>
        /// Set by Open and used by Close, GetFileDuration, Read and LoopRead to pick their branch;
        /// before Open it holds the enum's zero value.
        /// </summary>
        FileType	fileType;

        // Figure 1-3 of the "Multimedia Programming Interface and Data Specifications" from Microsoft
        FileStream	fr			= null;
        /// <summary>
        /// BinaryReader reads multi-byte values little-endian, so the AIFF header is read as raw
        /// bytes and decoded by YAPI's big-endian helpers instead.
        /// </summary>
        BinaryReader br			= null;

        /// <summary>
        /// Length of the sound in ten-millionths of a second; Open sets it only for WAV and AIFF.
        /// </summary>
        private ulong cnsFileDuration = 0;

        /// <summary>
        /// Stream position of the first sample byte; DataLeft measures from it and LoopRead rewinds
        /// to it.
        /// </summary>
        private long FileDataLocation = 0;
        /// <summary>
        /// Byte count of the sample data; for a WAV file without a data chunk it stays 0, so
        /// DataLeft gives 0 and Read returns -1 at once.
        /// </summary>
        private UInt64 dataSize =0;
        /// <summary>
        /// Only the AIFF branch of Open sets it; AiffToWav reads it to choose the conversion.
        /// </summary>
        private int nBitsPerSample;

        public FileRead() { }

        /// <summary>
        /// Changes the priority class of the whole current process, not only of the thread doing
        /// the reading.
        /// </summary>
        public void Priority(ProcessPriorityClass priority)
        {
            Process thisProc = Process.GetCurrentProcess();
            thisProc.PriorityClass = priority;
        }

        //-----------------------------------
        //  Open
        //-----------------------------------
        public Int32 Open(String filename, 
            out UInt32 nAvgBytesPerSec, out UInt16 nChannels, out UInt32 nSamplesPerSec, 
            out UInt16 wBitsPerSample, out Int32 BufferSize)
        {
            // The extension alone chooses the parser, compared in lower case so ".WAV" and ".wav"
            // match; the header content plays no part in the choice.
            if (Path.GetExtension(filename).ToLower() == ".wav")
            {
                fileType = FileType.WAV;
                // A missing or locked file throws here rather than returning -1; after a later -1
                // the stream stays open, and Close still closes it because fileType is already
                // set.
                fr = new FileStream(filename, FileMode.Open, FileAccess.Read);
                br = new BinaryReader(fr);

                byte[] riffId = Encoding.ASCII.GetBytes("RIFF");
                byte[] waveId = Encoding.ASCII.GetBytes("WAVE");
                byte[] fmtId = Encoding.ASCII.GetBytes("fmt ");
                byte[] dataId = Encoding.ASCII.GetBytes("data");

                // C# requires every out parameter to be assigned before any return, so these
                // placeholders are what a caller sees when a header check fails.
                nAvgBytesPerSec = 1;
                nChannels = 1;
                nSamplesPerSec = 1;
                wBitsPerSample = 1;
                BufferSize = 1024;

                byte[] chunkId = br.ReadBytes(4);
                if (!YAPI.FullCompare(chunkId, 0, riffId))
                    return -1;
                br.ReadInt32();		// RIFF size
                chunkId = br.ReadBytes(4);
                if (!YAPI.FullCompare(chunkId, 0, waveId))
                    return -1;

                // The chunk size is read straight after, so this relies on FindChunk leaving the
                // stream just past the matched id.
                if (!YAPI.FindChunk(br, fmtId, false))
                    return -1;
                int fmtSize = br.ReadInt32();
                UInt16 formatTag = br.ReadUInt16();
                if (formatTag != 1)		// PCM only
                    return -1;
                nChannels = br.ReadUInt16();
                nSamplesPerSec = br.ReadUInt32();
                nAvgBytesPerSec = br.ReadUInt32();
                br.ReadUInt16();		// block align
                wBitsPerSample = br.ReadUInt16();
                // The PCM fields take 16 bytes; any extension bytes beyond them are skipped so the
                // stream reaches the next chunk.
                int extraSize = fmtSize - 16;
                if (extraSize > 0)
                    br.ReadBytes(extraSize);

                if (YAPI.FindChunk(br, dataId, false))
                {
                    dataSize = (UInt64)br.ReadInt32();
                    if (nAvgBytesPerSec > 0)
                        cnsFileDuration = 10000000UL * dataSize / nAvgBytesPerSec;
                    else
                        cnsFileDuration = 0;
                }
                // Taken after the data size field, so it is the position of the first sample byte.
                FileDataLocation = br.BaseStream.Position;
            }
            else if (Path.GetExtension(filename).ToLower() == ".aif"
                || Path.GetExtension(filename).ToLower() == ".afc"
                || Path.GetExtension(filename).ToLower() == ".aifc"
                || Path.GetExtension(filename).ToLower() == ".aiff" )
            {
                fileType = FileType.AIFF;
                fr = new FileStream(filename, FileMode.Open, FileAccess.Read);
                br = new BinaryReader(fr);

                byte[] formId = Encoding.ASCII.GetBytes("FORM");
                byte[] aiffId = Encoding.ASCII.GetBytes("AIFF");
                byte[] aifcId = Encoding.ASCII.GetBytes("AIFC");
                byte[] commId = Encoding.ASCII.GetBytes("COMM");
                byte[] ssndId = Encoding.ASCII.GetBytes("SSND");

                nAvgBytesPerSec = 1;
                nChannels = 1;
                nSamplesPerSec = 1;
                // nBitsPerSample is kept as a field because AiffToWav needs it on every later
                // read.
                nBitsPerSample = wBitsPerSample = 1;
                BufferSize = 1024;

                byte[] chunkId = br.ReadBytes(4);
                if (!YAPI.FullCompare(chunkId, 0, formId))
                    return -1;
                byte[] formSize = br.ReadBytes(4);
                YAPI.BigStreamInt(formSize);
                chunkId = br.ReadBytes(4);
                bool isAifc = false;
                if (!YAPI.FullCompare(chunkId, 0, aiffId))
                {
                    if (YAPI.FullCompare(chunkId, 0, aifcId))
                        isAifc = true;
                    else
                        return -1;
                }

                // COMM holds big-endian fields: channels (2 bytes), frame count (4), bits (2) and
                // rate (10), 18 bytes in all.
                if (!YAPI.FindChunk(br, commId, true))
                    return -1;
                int commSize = YAPI.BigStreamInt(br.ReadBytes(4));
                nChannels = (UInt16)YAPI.BigStreamShort(br.ReadBytes(2));
                int numSampleFrames = YAPI.BigStreamInt(br.ReadBytes(4));
                nBitsPerSample = wBitsPerSample = (UInt16)YAPI.BigStreamShort(br.ReadBytes(2));
                // AIFF stores the sample rate as an 80-bit IEEE extended float; it is cast to
                // UInt32 here.
                nSamplesPerSec = (UInt32)YAPI.readIeeeExtended(br.ReadBytes(10));
                // Bits are divided by 8 first in integer arithmetic. For example, 44100 Hz, 16
                // bits and 2 channels give 44100 × 2 × 2 = 176400; the long cast keeps the product
                // from overflowing.
                nAvgBytesPerSec = (UInt32)((long)nSamplesPerSec * (wBitsPerSample / 8) * nChannels);

                if (isAifc)
                {
                    byte[] compressionType = br.ReadBytes(4);
                    // Skips the rest of COMM after its 18 standard bytes and the 4-byte
                    // compression type; only the uncompressed "NONE" type is accepted.
                    br.ReadBytes(commSize - 18 - 4);
                    if (!YAPI.FullCompare(compressionType, 0, Encoding.ASCII.GetBytes("NONE")))
                        return -1;
                }

                if (!YAPI.FindChunk(br, ssndId, true))
                    return -1;
                YAPI.BigStreamInt(br.ReadBytes(4));		// SSND size
                // The size comes from the frame count, not from the SSND size; for example, 88200
                // frames × (2 bytes × 2 channels) = 352800 bytes.
                dataSize = (UInt64)(numSampleFrames * (wBitsPerSample / 8 * nChannels));
                if (nAvgBytesPerSec > 0)
                    cnsFileDuration = 10000000UL * dataSize / nAvgBytesPerSec;
                else
                    cnsFileDuration = 0;
                br.ReadBytes(8);		// offset and block size
                // Taken after the 8 skipped bytes, so the data start lies past the SSND header
                // fields.
                FileDataLocation = br.BaseStream.Position;
            }
            else
            {
                // Every other extension, .mp3 included, goes to YFile and is recorded as WMA; the
                // buffer size the native open reports is passed back to the caller.
                fileType = FileType.WMA;
                WAVEFORMATEX wfx;
                UInt32 bufferSize = 1024;
                // The native open gives 0 on success, as this method does.
                Int32 opened = YFile.FileReadOpenWMAMP3File(filename, out wfx, out bufferSize);
                // The format is copied out before the result is checked, so even a failed open
                // leaves the out parameters holding whatever the native open wrote.
                nAvgBytesPerSec = wfx.nAvgBytesPerSec;
                nChannels = wfx.nChannels;
                nSamplesPerSec = wfx.nSamplesPerSec;
                wBitsPerSample = wfx.wBitsPerSample;
                BufferSize = (Int32)bufferSize;
                if (opened != 0)
                    return -1;
            }

            return 0;
        }

        //----------------------------------
        //  Close
        //----------------------------------
        public void Close()
        {
            // WAV and AIFF close the FileStream that Open created; WMA and MP3 close YFile's file;
            // VOX and any other value do nothing.
            switch (fileType)
            {
                case FileType.WAV:				fr.Close();				break;
               
                case FileType.WMA:				YFile.FileReadCloseFile();				break;
                case FileType.MP3:				YFile.FileReadCloseFile();				break;
                case FileType.VOX:				break;
                case FileType.AIFF:				fr.Close();				break;
                default:				break;
            }
        }

       //---------------------------------
        //  Duration methods
        //---------------------------------
        unsafe public ulong GetFileDuration()
        {
            // A type without a case, such as VOX, reports 0.
            ulong duration = 0;

            switch (fileType)
            {
                case FileType.AIFF:     duration = cnsFileDuration;   break;
                case FileType.WAV:      duration = cnsFileDuration;   break;
                case FileType.MP3:      duration = YFile.FileReadGetFileDuration(); break;
                case FileType.WMA:      duration = YFile.FileReadGetFileDuration(); break;
            }

            return duration;
        }
        //---------------------------------
        //  Read Method
        //---------------------------------
        unsafe public Int32 Read(Byte[] buffer, Int32 offset, Int32 length)
        {
            // Returns the bytes read, or -1 when none were read: at the end of the data, when
            // length is 0, or when the read threw.
            Int32 retVal = -1;
            Int32 bytesRead = 0;
            Int32 totalRead = 0;
            Int32	currentBytesToRead = length;	

            // Exceptions are swallowed, so the count of bytes read before a failure is still
            // returned.
            try
            {
                switch (fileType)
                {
                    case FileType.WAV:
                        // Loops because one stream read may return fewer bytes than asked for; it
                        // stops early at the end of the data chunk.
                        currentBytesToRead = DataLeft(length);
                        do
                        {
                            bytesRead = br.Read(buffer, offset+totalRead, currentBytesToRead);
                            if (bytesRead <= 0)
                                break;
                            totalRead += bytesRead;
                            currentBytesToRead -= bytesRead;
                        }
                        while (currentBytesToRead > 0);
                        break;

                    case FileType.AIFF:
                        // Same bounded loop as for WAV. For example, asking for 4096 bytes with
                        // 1000 left returns 1000, and the next call returns -1.
                        currentBytesToRead = DataLeft(length);
                        do
                        {
                            bytesRead = br.Read(buffer, offset + totalRead, currentBytesToRead);
                            if (bytesRead <= 0)
                                break;
                            totalRead += bytesRead;
                            currentBytesToRead -= bytesRead;
                        }
                        while (currentBytesToRead > 0);

                        // Converts only the bytes actually read, so a short final read is handled
                        // too.
                        AiffToWav(buffer, offset, totalRead);
                        break;
                	        
                   	case FileType.WMA:
               			// Native reads are not bounded by DataLeft; their result goes through as
               			// is, and a 0 or -1 both come out as -1 below.
               			bytesRead = YFile.FileRead(buffer, offset, currentBytesToRead);
                        totalRead = bytesRead;
               			break;
                	   
                    case FileType.MP3:
               			bytesRead = YFile.FileRead(buffer, offset, currentBytesToRead);
               			totalRead = bytesRead;
               			break;
                        	   
                   	case FileType.VOX:
               			bytesRead = YFile.FileRead(buffer, offset, currentBytesToRead);
               			totalRead = bytesRead;
               			break;
                }
            }
            catch (Exception ) {
            }
            finally
            {
                // A count of 0 is reported as -1, so an empty read and a failed one look the same
                // to the caller.
                if (totalRead == 0)
                    retVal = -1;		// EOF	
                else
                    retVal = totalRead;
            }

            return (retVal);
        }

        // The bytes of the data chunk that are still to read, at most length: what follows the
        // chunk is not sound.
        private Int32 DataLeft(Int32 length)
        {
            // Bytes already taken from the data chunk. For example, with dataSize 10000, 9000
            // taken and length 4096, the result is min(4096, 1000) = 1000; once 10000 are taken it
            // is 0.
            UInt64 done = (UInt64)(br.BaseStream.Position - FileDataLocation);
            return done >= dataSize ? 0 : (Int32)Math.Min((UInt64)length, dataSize - done);
        }

        // AIFF samples are big-endian and 8-bit AIFF is signed, so the count bytes just read at
        // offset are converted to the little-endian, unsigned layout of WAV.
        private void AiffToWav(Byte[] buffer, Int32 offset, Int32 count)
        {
            // The helpers work on a whole array, so the count bytes are copied out, converted and
            // copied back, leaving the rest of buffer untouched. Other sample sizes pass through
            // unchanged.
            byte[] part = new byte[count];
            Array.Copy(buffer, offset, part, 0, count);
            if (nBitsPerSample == 16)
                YAPI.SwapLittleBigStream(part);
            else if (nBitsPerSample == 8)
                YAPI.ConvertSignedUnsiged8Bit(part, false);
            Array.Copy(part, 0, buffer, offset, count);
        }

        //---------------------------------
        //  Looping Read Method
        //---------------------------------
        unsafe public Int32 LoopRead(Byte[] buffer, Int32 offset, Int32 length)
            {
            Int32 bytesRead = 0;		//	the bytes from a single reading operation
            Int32 totalRead = 0;		//	full collected byte count
            Int32	currentBytesToRead = length;	//	current bytes remaining to read

            try
            {
                switch (fileType)
                {
                    case FileType.WAV:
                        // Fills all of length. When DataLeft reaches 0 the read returns 0 and the
                        // stream rewinds to the data start; for example, 4096 asked with 1000 left
                        // reads 1000, rewinds, then reads 3096. A zero read right at the start
                        // means an empty chunk, and breaking there stops the loop from spinning
                        // forever.
                        while (currentBytesToRead > 0)
                        {
                            bytesRead = br.Read(buffer, offset + totalRead, DataLeft(currentBytesToRead));
                            if (bytesRead != 0)
                            {		// we have still to read
                                totalRead += bytesRead;
                                currentBytesToRead -= bytesRead;
                            }
                            else if (br.BaseStream.Position == FileDataLocation)
                                break;		// no data to loop over
                            else
                            {
                                br.BaseStream.Position = FileDataLocation;
                            }		//	endif
                        }		//	end loop currentBytesToRead>0
                        break;

                    case FileType.AIFF:
                        while (currentBytesToRead > 0)
                        {
                            bytesRead = br.Read(buffer, offset + totalRead, DataLeft(currentBytesToRead));
                            if (bytesRead != 0)
                            {		// we have still to read
                                totalRead += bytesRead;
                                currentBytesToRead -= bytesRead;
                            }
                            else if (br.BaseStream.Position == FileDataLocation)
                                break;		// no data to loop over
                            else
                            {
                                br.BaseStream.Position = FileDataLocation;
                            }		//	endif
                        }		//	end loop currentBytesToRead>0

                        // One conversion covers every byte read, including those read after a
                        // rewind.
                        AiffToWav(buffer, offset, totalRead);
                        break;

                   	case FileType.WMA:
                			// When the native read returns -1, it rewinds to position 0 and
                			// retries once; the retry's result is returned even if it fails again.
                			bytesRead = YFile.FileRead(buffer, offset, currentBytesToRead);
                			if (bytesRead == -1)
                			{
                				YFile.SeekPosition(0);
                				bytesRead = YFile.FileRead(buffer, offset, currentBytesToRead);
                			}
                			totalRead = bytesRead;
                			break;
                	   
                    case FileType.MP3:
                			bytesRead = YFile.FileRead(buffer, offset, currentBytesToRead);
                			if (bytesRead == -1)
                			{
                				YFile.SeekPosition(0);
                				bytesRead = YFile.FileRead(buffer, offset, currentBytesToRead);
                			}
                			totalRead = bytesRead;
                			break;
                        	   
                   	case FileType.VOX:
                			bytesRead = YFile.FileRead(buffer, offset, currentBytesToRead);
                			if (bytesRead == -1)
                			{
                				YFile.SeekPosition(0);
                				bytesRead = YFile.FileRead(buffer, offset, currentBytesToRead);
                			}
                			totalRead = bytesRead;
                			break;
                }
            }
            catch (Exception ) {
            }

            // Unlike Read, this returns 0 rather than -1 when nothing was read, including after a
            // swallowed exception.
            return totalRead;

        }

    }
}
