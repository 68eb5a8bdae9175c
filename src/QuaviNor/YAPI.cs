/*
 * Static helpers for audio file handling and for a licence-server client. Integers are written to
 * and read from big-endian byte arrays, and little-endian arrays are made by reversing those. The
 * same byte helpers build and read the 80-bit extended float that holds an AIFF sample rate.
 * FindChunk and SearchChunk move a BinaryReader to a chunk ID, FindChunk by hopping from one chunk
 * header to the next and SearchChunk by testing byte by byte through a YQueue. Sample buffers are
 * converted between 8 and 16 bits, between mono and stereo, and between byte, short, float and
 * double arrays, with 16-bit samples stored as little-endian byte pairs. The licence calls post to
 * an address taken from settings and report only whether the server answered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Diagnostics;
using System.Net;

namespace QuaviNor
{
    public class YAPI
    {
        public static string GetShortVersion(string fullVersion)
        {
            int i = fullVersion.LastIndexOf('.');
            return fullVersion.Remove(i);
        }

        /// <summary>
        /// verify the path exits, if not then create it.
        /// </summary>
        /// <param name="path">full window path starting with the drive letter</param>
        public static bool YPathNotExitsThenCreateIt(string path)
        {
            // For "C:\a\b" the root is "C:\", the remainder "a\b" splits into "a" and "b", and the
            // loop creates "C:\a" and then "C:\a\b" if either is missing. Empty parts from a
            // trailing or doubled separator combine to the same path and do nothing.
            string drive = Path.GetPathRoot(path);
            string pathwithoutdrive = path.Remove(0, drive.Length);
            string[] paths = pathwithoutdrive.Split(Path.DirectorySeparatorChar);

            string current = drive;
            for (int loop = 0; loop < paths.Length; loop++)
            {
                current = Path.Combine(current, paths[loop]);
                if (!Directory.Exists(current))
                {
                    Directory.CreateDirectory(current);
                }
            }

            // A failure to create a directory throws from Directory.CreateDirectory, so any return
            // is true.
            return true;
        }
        public static void GoProcessPriorityRealTime()
        {
            Process p = Process.GetCurrentProcess();
            // Sets the priority class of the whole current process, not only of the calling
            // thread.
            p.PriorityClass = ProcessPriorityClass.RealTime;
        }
        /// <summary>
        /// Most significant byte first, so 0x1234 gives {0x12, 0x34}.
        /// </summary>
        public static byte[] BigStream(short n)
        {
            byte[] stream = new byte[2];
            stream[0] = (byte)(n >> 8 & 0xff);
            stream[1] = (byte)(n >> 0 & 0xff);

            return stream;
        }
        public static short BigStreamShort(byte[] stream)
        {
            // Reverses the short form of BigStream: {0x12, 0x34} gives 0x1234. The cast keeps only
            // 16 bits, so {0xFF, 0xFE} gives -2.
            int sum = stream[0];
            sum = sum << 8;
            sum += stream[1];
            return (short)sum;
        }
        public static byte[] BigStream(int n)
        {
            byte[] stream = new byte[4];
            stream[0] = (byte)(n >> 24 & 0xff);
            stream[1] = (byte)(n >> 16 & 0xff);
            stream[2] = (byte)(n >> 8 & 0xff);
            stream[3] = (byte)(n >> 0 & 0xff);
            return stream;
        }

        /// <summary>
        /// Needs at least four bytes. A first byte of 0x80 or more shifts into the sign bit, so
        /// every int round-trips through BigStream(int).
        /// </summary>
        public static int BigStreamInt(byte[] stream)
        {
            int b1 = stream[0];
            int b2 = stream[1];
            int b3 = stream[2];
            int b4 = stream[3];
            int sum = (b1 << 24) + (b2 << 16) + (b3 << 8) + b4;
            return sum;
        }
        /// <summary>
        /// Eight bytes, most significant first, in the same pattern as the int form.
        /// </summary>
        public static byte[] BigStream(long n)
        {
            byte[] stream = new byte[8];
            stream[0] = (byte)(n >> 56 & 0xff);
            stream[1] = (byte)(n >> 48 & 0xff);
            stream[2] = (byte)(n >> 40 & 0xff);
            stream[3] = (byte)(n >> 32 & 0xff);
            stream[4] = (byte)(n >> 24 & 0xff);
            stream[5] = (byte)(n >> 16 & 0xff);
            stream[6] = (byte)(n >> 8 & 0xff);
            stream[7] = (byte)(n >> 0 & 0xff);
            return stream;
        }

        /// <summary>
        /// AIFF headers use Apple's
        /// SANE extended IEEE format to store the sample rate; the value 44100
        /// will be stored in the First Byte	First byte 	Second byte 	Third byte
        ///	Fourth byte 	Fifth byte 	 Sixth byte  Seventh byte 	Eighth byte
        ///	Ninth byte 	Tenth byte
        ///	40 	0E 	AC 	44 	00 	00 	00 	00 	00 	00
        /// </summary>
        public static byte[] IeeeExtended(int SampleRate)
        {
            // Builds a 10-byte value: a 2-byte exponent, then an 8-byte mantissa whose top bit is
            // the explicit integer bit. The loop shifts the rate left until bit 31 is set and
            // counts the shifts in i, which gives exponent 16383 + 31 - i. For 44100 (0xAC44), 16
            // shifts give mantissa 0xAC440000 and exponent 0x401E - 16 = 0x400E, which produces 40
            // 0E AC 44 followed by six zero bytes.
            byte[] stream = new byte[10];
            short i = 0;
            // A rate of zero ends the loop at once, so the mantissa is zero and the exponent stays
            // 0x401E. A negative rate already has bit 31 set, so i is 0.
            while ((SampleRate != 0) && ((SampleRate & 0x80000000) == 0))
            {
                i++;
                SampleRate <<= 1;
            }
            byte[] stream1 = BigStream((short)(0x4000 + 0x1e - i));
            byte[] stream2 = BigStream(SampleRate);
            // The int literal makes BigStream(0) the four-byte form, which fills the low half of
            // the mantissa. A 32-bit rate always fits in the upper half.
            byte[] stream3 = BigStream(0);//[0000]
            Array.Copy(stream1, 0, stream, 0, 2);
            Array.Copy(stream2, 0, stream, 2, 4);
            Array.Copy(stream3, 0, stream, 6, 4);
            return stream;
        }

        // Least significant byte first: the BigStream bytes in reverse order.
        public static byte[] LittleStream(short n) { byte[] stream = BigStream(n); Array.Reverse(stream); return stream; }
        public static byte[] LittleStream(int n) { byte[] stream = BigStream(n); Array.Reverse(stream); return stream; }
        public static byte[] LittleStream(long n) { byte[] stream = BigStream(n); Array.Reverse(stream); return stream; }


        public static void SwapLittleBigStream(byte[] ins, byte[] outs)
        {
            SwapLittleBigStream(ins, outs, ins.Length);
        }
        /// <summary>
        /// Exchanges each pair of bytes up to length. With an odd length the last byte of outs is
        /// not written. ins and outs must be different arrays, because outs[n] is overwritten
        /// before ins[n] is read for outs[n + 1].
        /// </summary>
        public static void SwapLittleBigStream(byte[] ins, byte[] outs, int length)
        {
            for (int n = 0; n + 1 < length; n += 2)
            {
                outs[n] = ins[n + 1];
                outs[n + 1] = ins[n];
            }
        }

        public static void SwapLittleBigStream(byte[] buffer)
        {
            // Starts as a copy, so the last byte of an odd length stays as it is.
            byte[] swap = (byte[])buffer.Clone();
            SwapLittleBigStream(buffer, swap);
            Array.Copy(swap, buffer, buffer.Length);
        }

        /// <summary>
        /// Adding 128 and subtracting 128 give the same byte modulo 256, and both flip the top bit
        /// between two's-complement and offset-binary 8-bit samples: 0 becomes 128 and 200 becomes
        /// 72. The result is copied back, so the buffer changes in place.
        /// </summary>
        public static void ConvertSignedUnsiged8Bit(byte[] buffer, bool bSinged)
        {
            byte[] outp = new byte[buffer.Length];
            if (bSinged)
                for (int n = 0; n < buffer.Length; n++)
                    outp[n] = (byte)(buffer[n] - 128);
            else
                for (int n = 0; n < buffer.Length; n++)
                    outp[n] = (byte)(buffer[n] + 128);
            Array.Copy(outp, buffer, buffer.Length);

        }
        /// <summary>
        /// Reads the 10-byte big-endian value that IeeeExtended writes. Each pair of bytes is
        /// swapped into temp before BitConverter reads it, because BitConverter reads the host's
        /// byte order, which is little-endian on common machines. l1 holds the upper 32 mantissa
        /// bits and l2 the lower 32.
        /// </summary>
        public static double readIeeeExtended(byte[] data)
        {
            double result = 0;
            int exp = 0;
            long l1 = 0;
            long l2 = 0;
            double LARGE_DOUBLE = float.MaxValue;
            byte[] temp = new byte[2];
            temp[0] = data[1];
            temp[1] = data[0];
            exp = BitConverter.ToUInt16(temp, 0);

            temp[0] = data[3];
            temp[1] = data[2];
            long hi1 = BitConverter.ToUInt16(temp, 0);

            temp[0] = data[5];
            temp[1] = data[4];
            long low1 = BitConverter.ToUInt16(temp, 0);

            l1 = ((hi1 << 16) | low1);

            temp[0] = data[7];
            temp[1] = data[6];
            hi1 = BitConverter.ToUInt16(temp, 0);

            temp[0] = data[9];
            temp[1] = data[8];
            low1 = BitConverter.ToUInt16(temp, 0);

            l2 = ((hi1 << 16) | low1);

            // All-zero input gives 0. An exponent of 0x7fff gives float.MaxValue as a double.
            if ((exp == 0) && (l1 == 0) && (l2 == 0))
                result = 0;
            else if (exp == 0x7fff)
                result = LARGE_DOUBLE;
            else
            {
                // The value is l1 * 2^(exp - 16383 - 31) + l2 * 2^(exp - 16383 - 63). For 40 0E AC
                // 44 00 ..., exp 16398 becomes -16, and 0xAC440000 * 2^-16 = 44100.
                exp -= 16383;
                exp -= 31;
                result = (l1 * Math.Pow(2, exp));
                exp -= 32;
                result += (l2 * Math.Pow(2, exp));
            }

            return result;
        }
        /// <summary>
        /// Seeks past the 12-byte file header (ID, size, form type) and then reads chunks in turn
        /// until the ID matches. isBigEndian picks a big-endian size, as AIFF uses, over a
        /// little-endian size through ReadInt32.
        /// </summary>
        public static bool FindChunk(BinaryReader br, byte[] chunk, bool isBigEndian)
        {
            bool b = false;
            br.BaseStream.Seek(12, SeekOrigin.Begin);
            try
            {
                while (true)
                {
                    byte[] one = br.ReadBytes(chunk.Length);
                    // A short read means the stream has ended without a match.
                    if (one.Length < chunk.Length)
                        break;
                    if (YAPI.FullCompare(one, 0, chunk))
                    {
                        b = true;
                        break;
                    }
                    int bytesize = 0;
                    if (isBigEndian)
                    {
                        byte[] bytes = br.ReadBytes(4);
                        bytesize = YAPI.BigStreamInt(bytes);
                    }
                    else
                        bytesize = br.ReadInt32();

                    // Skips the chunk body using the size just read, and the pad byte that follows
                    // an odd size. The stream is then left positioned just after the matched ID.
                    br.BaseStream.Seek(bytesize + (bytesize & 1), SeekOrigin.Current);
                }
            }
            catch (System.IO.IOException e) { }

            // On a match the reader stands just before the chunk's size field.
            return b;
        }
        
        /// <summary>
        /// Starts from the reader's current position and ignores chunk sizes, so an ID can be found
        /// at any byte offset. A window of chunk.Length bytes is topped up from the reader and
        /// compared. On a miss, all but its first byte is put back, which moves the window forward
        /// one byte.
        /// </summary>
        public static bool SearchChunk(BinaryReader br, byte[] chunk)
        {
            bool b = false;
            YQueue bq = new YQueue();
            try
            {
                while (true)
                {
                    if (bq.QueueSizeInBytes() < chunk.Length)
                    {
                        int len = chunk.Length - bq.QueueSizeInBytes();
                        byte[] fill = br.ReadBytes(len);
                        bq.Enqueue(fill);//add to the end
                    }
                    byte[] temp = new byte[chunk.Length];
                    bq.Read(temp);//read first bytes
                    // The first-byte test only avoids calling FullCompare. A miss puts back the
                    // same bytes in either branch.
                    if (temp[0] == chunk[0])
                    {
                        if (YAPI.FullCompare(temp, 0, chunk))
                        {
                            b = true;
                            break;
                        }
                        bq.Write(temp, 1, temp.Length - 1);//return forward the bytes
                    }
                    else
                    {
                        bq.Write(temp, 1, temp.Length - 1);//return forward the bytes
                        /*move forword until the first letter is found
                        * for some reson stuff can falls apart with other words
                        * example: %]/ML-tc_M0V#}	platform mobile cleared version
                        *  cVIS	fair admission system of the legislative camera
                        * note the cVIS sound located in the word cleared version
                        */
                    }
                }
            }
            catch (System.IO.IOException e) { }
            return b;
        }
        /// <summary>
        /// Compares query with buffer starting at offset i. buffer must hold i + query.Length bytes
        /// or the indexing throws. An empty query returns true.
        /// </summary>
        public static bool FullCompare(byte[] buffer, int i, byte[] query)
        {
            for (int j = 0; j < query.Length; j++)
            {
                if (query[j] != buffer[i + j])
                    return false;
            }
            return true;
        }
        /// <summary>
        /// Equal sizes return the input array itself. 16-bit samples are read as little-endian
        /// Int16 values, and any other inBitSize is treated as 8.
        /// </summary>
        public static byte[] ByteStreamBitSizeConvert_16_8_to_8_16(byte[] ins, int inBitSize, int outBitSize, bool bSigned8bit)
        {
            if (inBitSize == outBitSize)
                return ins;
            if (inBitSize == 16)//convert from 16 to 8
            {
                // An odd final byte is dropped.
                byte[] output = new byte[ins.Length / 2];
                double sample = 0;
                for (int n = 0; n < output.Length; n++)
                {
                    sample = BitConverter.ToInt16(ins, 2 * n);
                    // Signed output is s / 32768 * 127, so 16384 gives 63.5, truncated to 63.
                    // Unsigned output adds 1 before scaling, so 16384 gives 190, 0 gives 127 and
                    // -32768 gives 0.
                    sample /= 32768;
                    if (!bSigned8bit)
                        sample++;
                    sample *= 127;
                    output[n] = (byte)sample;
                }
                return output;
            }
            else //convert from 8 to 16
            {
                byte[] output = new byte[ins.Length * 2];
                double sample = 0;
                for (int n = 0; n < ins.Length; n++)
                {
                    // Signed bytes are read as sbyte, so 0xC0 is -64 and scales to -16383.5,
                    // truncated to -16383. Unsigned bytes are centred on 128: 0 gives -32767, 128
                    // gives 0 and 255 gives 32511.
                    sample = bSigned8bit ? (sbyte)ins[n] : (int)ins[n];
                    if (bSigned8bit)
                        sample /= 128;
                    else
                    {
                        sample /= 128;
                        sample -= 1;
                    }
                    sample *= 32767;
                    int re = (int)sample;

                    // Low byte first. Masking a negative value keeps its two's-complement bytes,
                    // so -1 is written as FF FF.
                    output[2 * n] = (byte)((re & 0x00ff));
                    output[2 * n + 1] = (byte)((re & 0xff00) >> 8);
                }
                return output;
            }
        }
        /// <summary>
        /// this makes a byte stream of mono/stereo from stereo/mono byte stream.
        ///  if mono to stereo left & right will equal
        /// </summary>
        /// <param name="ins">input</param>
        /// <param name="inChannel">1 or 2 only</param>
        /// <param name="inBitSize">8 or 16 only</param>
        /// <param name="outChannel">1 or 2 only</param>
        public static byte[] ByteStreamMonoStereoConvert(byte[] ins, int inChannel, int inBitSize, int outChannel, bool bSigned8bit)
        {
            // Equal channel counts return the input array itself, and any inBitSize other than 16
            // is handled as 8-bit.
            if (inChannel == outChannel)
                return ins;
            if (inChannel == 2)//stereo to mono
            {
                byte[] output = new byte[ins.Length / 2];
                double sample = 0;
                if (inBitSize == 16)
                {
                    // n steps over output bytes two at a time. Frame n/2 holds left at ins[2n] and
                    // right at ins[2n + 2], so n = 2 reads bytes 4 to 7. Their average is written
                    // little-endian at output[n].
                    for (int n = 0; n < output.Length - 1; n += 2)
                    {
                        sample = BitConverter.ToInt16(ins, 2 * n);
                        sample += BitConverter.ToInt16(ins, 2 * n + 2);
                        sample /= 2;
                        int val = (int)sample;
                        output[n] = (byte)((val & 0x00ff));
                        output[n + 1] = (byte)((val & 0xff00) >> 8);
                    }
                }
                else
                {
                    for (int n = 0; n < output.Length; n++)
                    {
                        sample = bSigned8bit ? (sbyte)ins[2 * n] : (int)ins[2 * n];
                        // Signed 8-bit: 0xFF and 0x01 are -1 and 1, so the average is 0. A
                        // negative average such as -3 wraps to 253 in the byte cast. Unsigned: 200
                        // and 100 give 150.
                        sample = (sample + (bSigned8bit ? (sbyte)ins[2 * n + 1] : (int)ins[2 * n + 1])) / 2;
                        output[n] = (byte)(int)sample;
                    }
                }
                return output;
            }
            else //mono to stereo
            {
                byte[] output = new byte[ins.Length * 2];
                if (inBitSize == 16)
                {
                    // Each two-byte sample at n is written twice, at 2n and 2n + 2, as the left
                    // and right of one frame.
                    for (int n = 0; n < ins.Length - 1; n += 2)
                    {
                        output[2 * n] = ins[n];
                        output[2 * n + 1] = ins[n + 1];
                        output[2 * n + 2] = ins[n];
                        output[2 * n + 3] = ins[n + 1];
                    }
                }
                else
                {
                    for (int n = 0; n < ins.Length; n++)
                    {
                        output[2 * n] = ins[n];
                        output[2 * n + 1] = ins[n];
                    }
                }
                return output;
            }
        }

        /// <summary>
        /// Each value is truncated to int and its low 16 bits are stored little-endian. 40000
        /// becomes 40 9C, which reads back as -25536.
        /// </summary>
        public static byte[] Double2Byte(double[] ins)
        {
            return Double2Byte(ins, ins.Length);
        }

        public static byte[] Double2Byte(double[] ins, int length)
        {
            byte[] output = new byte[length * 2];
            int val;
            for (int n = 0; n < length; n++)
            {
                val = (int)ins[n];
                output[2 * n] = (byte)((val & 0x00ff));
                output[2 * n + 1] = (byte)((val & 0xff00) >> 8);
            }
            return output;
        }
        public static byte[] Short2Byte(short[] ins, int length)
        {
            // A length of zero or less gives null, not an empty array.
            if (length <= 0)
                return null;
            byte[] output = new byte[length * 2];
            int val;
            for (int n = 0; n < length; n++)
            {
                val = ins[n];
                output[2 * n] = (byte)((val & 0x00ff));
                output[2 * n + 1] = (byte)((val & 0xff00) >> 8);
            }
            return output;
        }

        public static double[] Volume(double[] ins, int volume)
        {
            return Volume(ins, ins.Length, volume);
        }
        /// <summary>
        /// Scales by volume percent: 50 halves and 150 raises by half. ins[n] * volume is a double,
        /// so dividing by 100 keeps fractions, and 3 at 50 gives 1.5.
        /// </summary>
        public static double[] Volume(double[] ins, int length, int volume)
        {
            double[] output = new double[length];
            for (int n = 0; n < length; n++)
                output[n] = ins[n] * volume / 100;
            return output;
        }

        public static double[] Double2Byte(byte[] ins)
        {
            return Double2Byte(ins, ins.Length);
        }
        /// <summary>
        /// Works the other way from its name: it decodes little-endian Int16 pairs from bytes into
        /// doubles. length counts bytes, and an odd final byte is ignored.
        /// </summary>
        public static double[] Double2Byte(byte[] ins, int length)
        {
            double[] output = new double[length / 2];
            for (int n = 0; n < output.Length; n++)
                output[n] = BitConverter.ToInt16(ins, 2 * n);
            return output;
        }

        public static double[] Double2Int16(short[] ins, int length)
        {
            double[] output = new double[length];
            for (int n = 0; n < output.Length; n++)
                output[n] = ins[n];
            return output;
        }

        /// <summary>
        /// The cast to short drops any fraction, so 2.9 becomes 2.
        /// </summary>
        public static short[] Double2Int16(double[] ins, int length)
        {
            short[] output = new short[length];
            for (int n = 0; n < output.Length; n++)
                output[n] = (short)ins[n];
            return output;
        }


        public static byte[] Float2Byte(float[] ins)
        {
            return Float2Byte(ins, ins.Length);
        }

        /// <summary>
        /// Same layout as Double2Byte: truncated to int, low 16 bits, little-endian.
        /// </summary>
        public static byte[] Float2Byte(float[] ins, int length)
        {
            byte[] output = new byte[length * 2];
            int val;
            for (int n = 0; n < length; n++)
            {
                val = (int)ins[n];
                output[2 * n] = (byte)((val & 0x00ff));
                output[2 * n + 1] = (byte)((val & 0xff00) >> 8);
            }
            return output;
        }
        public static float[] Float2Byte(byte[] ins)
        {
            return Float2Byte(ins, ins.Length);
        }
        /// <summary>
        /// The pair is built as (high &lt;&lt; 8) + low with no sign, so FF FF gives 65535, where
        /// Double2Byte(byte[]) gives -1.
        /// </summary>
        public static float[] Float2Byte(byte[] ins, int length)
        {
            int val, val2;
            float[] output = new float[length / 2];
            for (int n = 0; n < output.Length; n++)
            {
                val2 = ins[2 * n];
                val = ins[2 * n + 1];
                output[n] = ( (val<<8)+val2);
            }
            return output;
        }

        public static int POHP(string httpURL, string msg)
        {
            try
            {
                // Create a request using a URL that can receive a post.
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(httpURL);
                // Set the Method property of the request to POST.
                request.Method = "POST";
                // The request body is this fixed 1000-byte buffer, with 11 in the first byte and
                // zero in the rest.
                byte[] buffer = new byte[1000];
                buffer[0] = 11;
                // Set the ContentType property of the WebRequest.
                request.ContentType = "application/octet-stream";
                // Set the ContentLength property of the WebRequest.
                request.ContentLength = buffer.Length;
                // Get the request stream.
                Stream dataStream = request.GetRequestStream();
                // Write the data to the request stream.
                dataStream.Write(buffer, 0, buffer.Length);
                // Close the Stream object.
                dataStream.Close();
                // Get the response.
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                // Check to see if the HTTP StatusCode property is OK (meaning there was no error). 
                if ((response.StatusCode == HttpStatusCode.OK) && (response.ContentLength > 0))
                {
                    Stream stream = response.GetResponseStream();
                    byte[] b = new byte[stream.Length];

                    stream.Read(b, 0, b.Length);
                    stream.Close();
                }
                // Frees the connection; an unclosed answer keeps it, and later calls to the same
                // server wait for it.
                response.Close();
            }
            catch (Exception e)
            {
                // Any exception gives 0, including the WebException that GetResponse throws for an
                // error status.
                return 0;
            }
            // 3 means a response came back and was closed.
            return 3;
        }

        /// <summary>
        /// The licence server's address: the setting of the licence service.
        /// </summary>
        private static string LicenseServer
        {
            get { return QuaviNor.GUI.Properties.Settings.Default.QuaviNor_GUI_com_quavinor_license_license; }
        }

        /// <summary>
        /// The licence calls ask the licence server (the address setting of the licence service)
        /// through POHP and return its answer: 0 when the server can't be reached, 3 when it
        /// answered.
        /// </summary>
        public static int Validate(string email, string key, string productCode, string productVersion)
        {
            return POHP(LicenseServer, string.Format("Validate\n{0}\n{1}\n{2}\n{3}", email, key, productCode, productVersion));
        }

        /// <summary>
        /// expiryDate is left as it is.
        /// </summary>
        public static int Trial(string email, string key, string productCode, string productVersion, ref string expiryDate)
        {
            return POHP(LicenseServer, string.Format("Trial\n{0}\n{1}\n{2}\n{3}", email, key, productCode, productVersion));
        }

        public static int GetLicense(string name, string email, string key, string productCode)
        {
            return POHP(LicenseServer, string.Format("GetLicense\n{0}\n{1}\n{2}\n{3}", name, email, key, productCode));
        }

        public static int RequestTrialLicenseKey(string firstName, string lastName, string email, string productCode, string productVersion)
        {
            // Each message is the command name followed by its fields, one per line.
            return POHP(LicenseServer, string.Format("RequestTrialLicenseKey\n{0}\n{1}\n{2}\n{3}\n{4}", firstName, lastName, email, productCode, productVersion));
        }


    }
}
