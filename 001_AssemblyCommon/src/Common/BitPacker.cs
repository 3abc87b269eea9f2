/*
 * Reads and writes values as a stream of bits inside a caller-supplied byte array, most
 * significant bit first, so fields need not sit on byte boundaries. One cursor (bytePos plus
 * bitPos) is shared by every Pack and Unpack call, so values must be read back in the exact
 * sequence, sizes and formats used to write them. The integer, float, string, date and vector
 * helpers all come down to PackByte and UnpackByte, which place the bits and check the bounds.
 * Only the block copies work on whole bytes directly. The cursor is placed by a constructor or
 * Reset.
 */
using System;
using System.Text;
using BEPUutilities;

namespace Common
{
    public class BitPacker
    {
        /// <summary>
        /// Default bit budget for PackString, length prefix included; 512 bits leaves room for at
        /// most 62 UTF-8 bytes.
        /// </summary>
        public const int DefaultStringBits = 512;

        private byte[] buffer;
        /// <summary>
        /// Number of usable bytes counted from offset; bounds checks compare against offset +
        /// length, not buffer.Length.
        /// </summary>
        private int length;
        public int offset;
        /// <summary>
        /// bytePos is an absolute index into buffer (it starts at offset), and bitPos counts the
        /// bits already used in buffer[bytePos], from 0 to 7.
        /// </summary>
        private int bytePos;
        private int bitPos;
        /// <summary>
        /// Bytes touched since offset, with a partly filled byte counted as whole; e.g. offset 0,
        /// bytePos 2, bitPos 3 gives 3, while BitLength gives 19.
        /// </summary>
        public int Length
        {
            get
            {
                return (bitPos == 0 ? bytePos : bytePos + 1) - offset;
            }
        }
        public int BitLength
        {
            get
            {
                return (bytePos - offset) * 8 + bitPos;
            }
        }
        /// <summary>
        /// The returned packer has no buffer and must get one through Reset(byte[]...) before any
        /// pack or unpack.
        /// </summary>
        public static BitPacker EmptyPacker
        {
            get
            {
                return new BitPacker();
            }
        }

        /// <summary>
        /// One-element scratch arrays used to reinterpret float bits as a uint and back through
        /// Buffer.BlockCopy; every float call on this instance shares them.
        /// </summary>
        private float[] floatBuf = new float[1];
        private uint[] uint32Buf = new uint[1];

        /// <summary>
        /// Created on first use and reused; 4096 bytes covers the largest 12-bit length prefix,
        /// which is 4095.
        /// </summary>
        private byte[] stringBuf;

        //-------------------------------------------------------------

        private BitPacker() { }

        public BitPacker(byte[] buf, int offset, int len)
        {
            Reset(buf, offset, len);
        }

        public BitPacker(byte[] buf)
        {
            Reset(buf);
        }

        /// <summary>
        /// Moves the cursor without touching data; e.g. bitPos 5 plus 10 bits gives 15, which
        /// carries one byte and leaves bitPos at 7.
        /// </summary>
        public void Skip(int bits)
        {
            bitPos += bits;
            bytePos += bitPos / 8;
            bitPos %= 8;
        }

        public void Reset(byte[] buf)
        {
            buffer = buf;
            this.offset = 0;
            bytePos = 0;
            bitPos = 0;
            length = buf.Length;
        }

        public void Reset(byte[] buf, int offset, int len)
        {
            buffer = buf;
            this.offset = offset;
            bytePos = offset;
            bitPos = 0;
            length = len;
        }

        /// <summary>
        /// Keeps the current buffer and only moves the window, so the same array can be reused.
        /// </summary>
        public void Reset(int offset, int len)
        {
            this.offset = offset;
            bytePos = offset;
            bitPos = 0;
            length = len;
        }

        public void PackByte(byte val, int size = 8)
        {
            if (size < 1 || size > 8)
            {
                throw new ArgumentOutOfRangeException("lol wut? size = " + size);
            }

            // Rejects values with any bit at or above size; e.g. with size 3, val 9 (1001b) &
            // (0xFF << 3) is 8, so it throws.
            if ((val & (0xFF << size)) != 0)
            {
                throw new ArgumentOutOfRangeException("packing " + val + " into " + size + " bits");
            }

            // Three cases, chosen by where the field ends: exactly at the byte end, spilling into
            // the next byte, or still inside the current byte. A byte's first write assigns
            // instead of ORing, so stale data is cleared and the buffer need not be zeroed first.
            int endPos = bitPos + size;
            if (endPos == 8)
            {
                if (bitPos == 0)
                {
                    buffer[bytePos] = val;
                }
                else
                {
                    buffer[bytePos] |= val;
                }
                bytePos++;
                bitPos = 0;
            }
            else if (endPos > 8)
            {
                // The top s bits go into the low end of this byte and the remaining t bits into
                // the top of the next. E.g. bitPos 5, size 6, val 45 (101101b): s = 3 and t = 3,
                // this byte gets 101, the next byte becomes 10100000, and bitPos ends at 3.
                int s = 8 - bitPos;
                int t = size - s;
                buffer[bytePos] |= (byte)(val >> t);
                buffer[bytePos + 1] = (byte)(val << (8 - t));
                bytePos++;
                bitPos = t;
            }
            else
            {
                if (bitPos == 0)
                {
                    buffer[bytePos] = 0;
                }
                buffer[bytePos] |= (byte)(val << (8 - endPos));
                bitPos = endPos;
            }

            // The bound is checked after the write; any bit past offset + length throws, while
            // ending exactly on the last byte boundary is allowed.
            if (bytePos > offset + length || (bytePos == offset + length && bitPos > 0))
            {
                throw new OverflowException("buffer length = " + length);
            }
        }

        public byte UnpackByte(int size = 8)
        {
            if (size < 1 || size > 8)
            {
                throw new ArgumentOutOfRangeException("lol wut? size = " + size);
            }

            byte val;

            // Mirrors PackByte's three cases and masks off bits that belong to neighbouring
            // fields; reading the 45 example back, the low 3 bits 101 are shifted left 3 and ORed
            // with the next byte's top 3 bits 101, giving 101101b.
            int endPos = bitPos + size;
            if (endPos == 8)
            {
                val = (byte)(buffer[bytePos] & ~(0xFF << size));
                bytePos++;
                bitPos = 0;
            }
            else if (endPos > 8)
            {
                int s = 8 - bitPos;
                int t = size - s;
                val = (byte)((buffer[bytePos] & ~(0xFF << s)) << t | (buffer[bytePos + 1] >> (8 - t)));
                bytePos++;
                bitPos = t;
            }
            else
            {
                val = (byte)((buffer[bytePos] >> (8 - endPos)) & ~(0xFF << size));
                bitPos = endPos;
            }

            if (bytePos > offset + length || (bytePos == (offset + length) && bitPos > 0))
            {
                throw new OverflowException("buffer length = " + length);
            }

            return val;
        }

        public void PackSByte(sbyte val, int size = 8)
        {
            byte v = (byte)val;
            if (size < 2 || size > 8)
            {
                throw new ArgumentOutOfRangeException("lol wut? size = " + size);
            }

            // A non-negative value, or any value at full width, only has to fit in size bits; a
            // negative value is stored as the low size bits of its two's complement.
            if (val >= 0 || size == 8)
            {
                if (size < 32 && (v & (0xFF << size)) != 0)
                {
                    throw new ArgumentOutOfRangeException("packing " + val + " into " + size + " bits");
                }
                PackByte(v, size);
            }
            else
            {
                // Every bit above the top kept bit must be 1 for the value to fit. E.g. size 4,
                // val -3 (0xFD): the mask is 0x0F and 0xFD | 0x07 = 0xFF, so it fits and 1101b is
                // packed; val -9 (0xF7) leaves 0x08 after the complement and throws.
                byte MSBMask = (byte)(~(0xFF << size));

                if ((byte)~(v | (MSBMask >> 1)) != 0)
                {
                    throw new ArgumentOutOfRangeException("packing " + val + " into " + size + " bits");
                }

                PackByte((byte)(v & MSBMask), size);
            }
        }

        public sbyte UnpackSByte(int size = 8)
        {
            if (size < 2 || size > 8)
            {
                throw new ArgumentOutOfRangeException("lol wut? size = " + size);
            }

            byte val = UnpackByte(size);

            // A set top bit means the value is negative, so the bits above size are filled with
            // ones; e.g. size 4 and 1101b give 0xFFD, which truncates to -3.
            if ((val >> (size - 1)) == 0 || size == 8)
            {
                return (sbyte)val;
            }
            return (sbyte)((0xFF << size) | val);
        }

        public void PackUInt32(uint val, int size = 32)
        {
            if (size < 1 || size > 32)
            {
                throw new ArgumentOutOfRangeException("lol wut? size = " + size);
            }

            if (size < 32 && ((int)val & (-1 << size)) != 0)
            {
                throw new ArgumentOutOfRangeException("packing " + val + " into " + size + " bits");
            }

            // Writes the leftover size % 8 high bits first, then whole bytes from most to least
            // significant; e.g. size 12 and val 0xABC write 4 bits of 0xA, then 8 bits of 0xBC.
            int s = size % 8;

            if (s > 0)
            {
                PackByte((byte)(val >> (size - s)), s);
            }
            s = size - s;
            while (s > 0)
            {
                s -= 8;
                PackByte((byte)(val >> s), 8);
            }
        }

        public uint UnpackUInt32(int size = 32)
        {
            if (size < 1 || size > 32)
            {
                throw new ArgumentOutOfRangeException("lol wut? size = " + size);
            }

            uint val = 0;

            // Reads whole bytes first and the remainder last, the reverse grouping of PackUInt32.
            // The bit sequence still matches because both sides go most significant bit first:
            // size 12 reads 0xAB, then 0xC, giving 0xABC.
            int s = size;
            while (s > 8)
            {
                s -= 8;
                val <<= 8;
                val |= UnpackByte();
            }
            if (s > 0)
            {
                val <<= s;
                val |= UnpackByte(s);
            }

            return val;
        }

        public void PackSInt32(int val, int size = 32)
        {
            uint v = (uint)val;
            if (size < 2 || size > 32)
            {
                throw new ArgumentOutOfRangeException("lol wut? size = " + size);
            }

            if (val >= 0 || size == 32)
            {
                if (size < 32 && ((int)v & (-1 << size)) != 0)
                {
                    throw new ArgumentOutOfRangeException("packing " + val + " into " + size + " bits");
                }
                PackUInt32(v, size);
            }
            else
            {
                // Same fit rule as PackSByte at 32 bits; e.g. size 5 and val -1 pass and pack
                // 11111b.
                uint MSBMask = ~(0xFFFFFFFF << size);

                if (~(v | (MSBMask >> 1)) != 0)
                {
                    throw new ArgumentOutOfRangeException("packing " + val + " into " + size + " bits");
                }

                PackUInt32(v & MSBMask, size);
            }
        }

        public int UnpackSInt32(int size = 32)
        {
            if (size < 2 || size > 32)
            {
                throw new ArgumentOutOfRangeException("lol wut? size = " + size);
            }

            uint val = UnpackUInt32(size);

            // Sign-extends from bit size - 1; 11111b at size 5 gives (-1 << 5) | 31 = -1.
            if ((val >> (size - 1)) == 0 || size == 32)
            {
                return (int)val;
            }
            return (-1 << size) | (int)val;
        }

        public void PackUInt64(ulong val, int size = 64)
        {
            if (size < 1 || size > 64)
            {
                throw new ArgumentOutOfRangeException("lol wut? size = " + size);
            }

            if (size < 64 && ((long)val & (-1L << size)) != 0)
            {
                throw new ArgumentOutOfRangeException("packing " + val + " into " + size + " bits");
            }

            // Same layout as PackUInt32, widened to 64 bits, and read back by the byte-first loop
            // of UnpackUInt64.
            int s = size % 8;
            if (s > 0)
            {
                PackByte((byte)(val >> (size - s)), s);
            }
            s = size - s;
            while (s > 0)
            {
                s -= 8;
                PackByte((byte)(val >> s), 8);
            }
        }

        public ulong UnpackUInt64(int size = 64)
        {
            if (size < 1 || size > 64)
            {
                throw new ArgumentOutOfRangeException("lol wut? size = " + size);
            }

            ulong val = 0;

            int s = size;
            while (s > 8)
            {
                s -= 8;
                val <<= 8;
                val |= UnpackByte();
            }
            if (s > 0)
            {
                val <<= s;
                val |= UnpackByte(s);
            }

            return val;
        }

        public void PackSInt64(long val, int size = 64)
        {
            ulong v = (ulong)val;
            if (size < 2 || size > 64)
            {
                throw new ArgumentOutOfRangeException("lol wut? size = " + size);
            }

            if (val >= 0 || size == 64)
            {
                if (size < 64 && ((long)v & (-1L << size)) != 0)
                {
                    throw new ArgumentOutOfRangeException("packing " + val + " into " + size + " bits");
                }
                PackUInt64(v, size);
            }
            else
            {
                // Same fit check and two's complement truncation as PackSInt32.
                ulong MSBMask = ~(0xFFFFFFFFFFFFFFFF << size);

                if (~(v | (MSBMask >> 1)) != 0)
                {
                    throw new ArgumentOutOfRangeException("packing " + val + " into " + size + " bits");
                }

                PackUInt64(v & MSBMask, size);
            }
        }

        public long UnpackSInt64(int size = 64)
        {
            if (size < 2 || size > 64)
            {
                throw new ArgumentOutOfRangeException("lol wut? size = " + size);
            }

            ulong val = UnpackUInt64(size);

            if ((val >> (size - 1)) == 0 || size == 64)
            {
                return (long)val;
            }
            return (-1L << size) | (long)val;
        }

        /// <summary>
        /// Stores the raw 32 IEEE bits unchanged, so any float, NaN included, comes back bit for
        /// bit from UnpackSingle().
        /// </summary>
        public void PackSingle(float val)
        {
            floatBuf[0] = val;
            Buffer.BlockCopy(floatBuf, 0, uint32Buf, 0, 4);
            PackUInt32(uint32Buf[0]);
        }

        public float UnpackSingle()
        {
            uint32Buf[0] = UnpackUInt32();
            Buffer.BlockCopy(uint32Buf, 0, floatBuf, 0, 4);
            return floatBuf[0];
        }

        /// <summary>
        /// Encodes a float as a small custom float: an optional sign bit (when sign is 1) above
        /// exponent bits and mantissa bits, with the exponent rebiased and the mantissa truncated,
        /// not rounded. With sign 0, negatives throw; NaN throws in every case.
        /// </summary>
        public void PackSingle(float val, int sign, int exponent, int mantissa)
        {
            if (sign < 0 || sign > 1 || exponent < 2 || exponent > 8 || mantissa < 1 || mantissa > 23)
            {
                throw new ArgumentOutOfRangeException("lol wut? sign = " + sign + " exponent = " + exponent + " mantissa = " + mantissa);
            }
            if (sign == 0 && val < 0)
            {
                throw new ArgumentOutOfRangeException("sign = 0, val = " + val);
            }
            if (float.IsNaN(val))
            {
                throw new ArgumentException("NaN isn't allowed");
            }

            floatBuf[0] = val;
            Buffer.BlockCopy(floatBuf, 0, uint32Buf, 0, 4);
            uint v = uint32Buf[0];
            uint s = v >> 31;
            uint codedExp = ((v >> 23) & 0xff);
            uint frac = (v) & 0x7fffff;
            uint resultFrac;

            // ofs is the bias of the smaller exponent, 2^(exponent-1) - 1, e.g. 15 for 5 bits.
            uint ofs = 127u >> (8 - exponent);
            uint maxCodedExp = (uint)128 - ofs;//128-15=113 (clamps to low for lower values, exact for equal values)
            uint minCodedExp = (uint)128 + ofs + 1;//128+15+1=144; (always returns high for higher values)

            // A value too small to represent, including zero and float subnormals, encodes as 0. A
            // value too large, including infinity, encodes as an all-ones exponent with a zero
            // mantissa.
            if (maxCodedExp > codedExp)//values below, clamp low
            {
                resultFrac = 0;
            }
            else if (minCodedExp <= codedExp)//values above, clamp high
            {
                resultFrac = (uint)(255 >> (8 - exponent)) << mantissa;
            }
            else//regular floats
            {
                //this does not keep the float sign, but it keeps the actual magnitude	
                //   but also keeps exponent zero at normalized form
                resultFrac = (((codedExp + ofs) - 127) << mantissa) | (frac >> (23 - mantissa));
            }

            // E.g. 1.5f with sign 1, exponent 5, mantissa 10: coded exponent 127 becomes 15 and
            // the top 10 fraction bits are 0x200, giving 0x3E00 in 16 bits with the sign bit 0 on
            // top.
            if (sign == 1)
            {
                PackUInt32((s << (exponent + mantissa)) | resultFrac, 1 + exponent + mantissa);
            }
            else
            {
                PackUInt32(resultFrac, exponent + mantissa);
            }
        }

        /// <summary>
        /// Reverses the layout: the fraction goes back to the top of the 23-bit field and the
        /// exponent is rebiased by 127 - ofs. An all-ones code becomes the float's all-ones
        /// exponent, which is infinity when the fraction is zero, and a zero code leaves the float
        /// exponent at zero, so 0 reads back as 0. Tracing 0x3E00: exponent 15 becomes 127 and
        /// fraction 0x200 becomes 0x400000, giving 1.5f.
        /// </summary>
        public float UnpackSingle(int sign, int exponent, int mantissa)
        {
            if (sign < 0 || sign > 1 || exponent < 2 || exponent > 8 || mantissa < 1 || mantissa > 23)
            {
                throw new ArgumentOutOfRangeException("lol wut? sign = " + sign + " exponent = " + exponent + " mantissa = " + mantissa);
            }

            uint v;
            if (sign == 1)
            {
                v = UnpackUInt32(1 + exponent + mantissa);
            }
            else
            {
                v = UnpackUInt32(exponent + mantissa);
            }
            // With sign 0 nothing lies above the shift, so s is 0 and the result is never
            // negative.
            uint s = v >> (exponent + mantissa);
            uint codedExp = (v >> mantissa) & (uint)((255) >> (8 - exponent));
            uint frac = (v) & (uint)((0x7fffff) >> (23 - mantissa));
            uint fv = (s << 31) | (frac << (23 - mantissa));
            uint ofs = 127u >> (8 - exponent);

            if (codedExp == 255 >> (8 - exponent))
            {
                fv |= 0x7f800000;
            }
            else if (codedExp > 0)
            {
                fv |= (codedExp + 127 - ofs) << 23;
            }

            uint32Buf[0] = fv;
            Buffer.BlockCopy(uint32Buf, 0, floatBuf, 0, 4);
            return floatBuf[0];
        }



        /// <summary>
        /// size is a bit budget that must hold the length prefix and the UTF-8 bytes. The check
        /// reserves 12 bits, so the default 512 allows at most 62 bytes and 32768 allows 4094.
        /// Lengths count UTF-8 bytes, not characters.
        /// </summary>
        public void PackString(string val, int size = DefaultStringBits)
        {
            if (size < 8 || size > 32768)
            {
                throw new ArgumentOutOfRangeException("lol wut? size = " + size);
            }
            if ((size % 8) != 0)
            {
                throw new ArgumentOutOfRangeException("size = " + size + " must be divisible by 8");
            }
            if (val == null)
            {
                throw new ArgumentNullException();
            }

            byte[] strData = Encoding.UTF8.GetBytes(val);
            int len = strData.Length;

            if (len * 8 > size - 8 - 4)
            {
                throw new ArgumentOutOfRangeException("packing " + val + " (len=" + len + ") into " + size + " bits");
            }


            // A length below 255 takes one byte; 255 or more is written as a 0xFF marker followed
            // by a 12-bit length.
            if (len >= 255)
            {
                PackByte(0xFF);
                PackUInt32((uint)len, 12);
            }
            else
            {
                PackByte((byte)len);
            }

            for (int i = 0; i < len; i++)
            {
                PackByte(strData[i]);
            }
        }

        /// <summary>
        /// Reads the prefix that PackString writes and decodes from the shared scratch buffer;
        /// GetString builds a new string, so later calls don't change it.
        /// </summary>
        public string UnpackString(int size = DefaultStringBits)
        {
            if (stringBuf == null)
            {
                stringBuf = new byte[4096];
            }
            int len = UnpackByte();
            if (len == 255)
            {
                len = (int)UnpackUInt32(12);
            }

            for (int i = 0; i < len; i++)
            {
                stringBuf[i] = UnpackByte();
            }

            return Encoding.UTF8.GetString(stringBuf, 0, len);
        }

        /// <summary>
        /// Goes through DateTime.ToBinary, which keeps the Kind as well as the ticks; a size below
        /// 64 throws for any value whose binary form doesn't fit.
        /// </summary>
        public void PackDateTime(DateTime val, int size = 64)
        {
            PackSInt64(val.ToBinary(), size);
        }

        public DateTime UnpackDateTime(int size = 64)
        {
            return DateTime.FromBinary(UnpackSInt64(size));
        }

        /// <summary>
        /// Components go in X, Y, Z, W order and must be read back in that order; the Vector3 and
        /// Vector2 helpers follow the same pattern, with either the raw or the compressed float
        /// format.
        /// </summary>
        public void PackQuaternion(Quaternion val)
        {
            PackSingle(val.X);
            PackSingle(val.Y);
            PackSingle(val.Z);
            PackSingle(val.W);
        }

        public Quaternion UnpackQuaternion()
        {
            float x = UnpackSingle();
            float y = UnpackSingle();
            float z = UnpackSingle();
            float w = UnpackSingle();

            return new Quaternion(x, y, z, w);
        }

        public void PackQuaternion(Quaternion val, int sign, int exponent, int mantissa)
        {
            PackSingle(val.X, sign, exponent, mantissa);
            PackSingle(val.Y, sign, exponent, mantissa);
            PackSingle(val.Z, sign, exponent, mantissa);
            PackSingle(val.W, sign, exponent, mantissa);
        }

        public Quaternion UnpackQuaternion(int sign, int exponent, int mantissa)
        {
            float x = UnpackSingle(sign, exponent, mantissa);
            float y = UnpackSingle(sign, exponent, mantissa);
            float z = UnpackSingle(sign, exponent, mantissa);
            float w = UnpackSingle(sign, exponent, mantissa);

            return new Quaternion(x, y, z, w);
        }

        public void PackVector3(Vector3 val)
        {
            PackSingle(val.X);
            PackSingle(val.Y);
            PackSingle(val.Z);
        }

        public Vector3 UnpackVector3()
        {
            float x = UnpackSingle();
            float y = UnpackSingle();
            float z = UnpackSingle();

            return new Vector3(x, y, z);
        }

        public void PackVector3(Vector3 val, int sign, int exponent, int mantissa)
        {
            PackSingle(val.X, sign, exponent, mantissa);
            PackSingle(val.Y, sign, exponent, mantissa);
            PackSingle(val.Z, sign, exponent, mantissa);
        }

        public Vector3 UnpackVector3(int sign, int exponent, int mantissa)
        {
            float x = UnpackSingle(sign, exponent, mantissa);
            float y = UnpackSingle(sign, exponent, mantissa);
            float z = UnpackSingle(sign, exponent, mantissa);

            return new Vector3(x, y, z);
        }

        public void PackVector2(Vector2 val)
        {
            PackSingle(val.X);
            PackSingle(val.Y);
        }

        public Vector2 UnpackVector2()
        {
            float x = UnpackSingle();
            float y = UnpackSingle();

            return new Vector2(x, y);
        }

        public void PackVector2(Vector2 val, int sign, int exponent, int mantissa)
        {
            PackSingle(val.X, sign, exponent, mantissa);
            PackSingle(val.Y, sign, exponent, mantissa);
        }

        public Vector2 UnpackVector2(int sign, int exponent, int mantissa)
        {
            float x = UnpackSingle(sign, exponent, mantissa);
            float y = UnpackSingle(sign, exponent, mantissa);

            return new Vector2(x, y);
        }

        /// <summary>
        /// Moves to the next whole byte first, so the unused low bits of a partial byte become
        /// padding, then copies bytes directly. The reader must call UnpackBlock at the same point
        /// so both sides skip the same padding; e.g. bytePos 4 with bitPos 3 starts the copy at
        /// byte 5.
        /// </summary>
        public void PackBlock(byte[] block, int blockOfs, int bytes)
        {
            if (bitPos != 0)
            {
                bytePos++;
                bitPos = 0;
            }
            // Unlike the bit-level calls, this bound is checked before copying, so an oversized
            // block throws without copying anything.
            if (bytePos + bytes > offset + length)
            {
                throw new ArgumentOutOfRangeException("block is too large size=" + bytes);
            }
            Buffer.BlockCopy(block, blockOfs, buffer, bytePos, bytes);
            bytePos += bytes;
        }

        public void UnpackBlock(byte[] block, int blockOfs, int bytes)
        {
            if (bitPos != 0)
            {
                bytePos++;
                bitPos = 0;
            }
            if (bytePos + bytes > offset + length)
            {
                throw new ArgumentOutOfRangeException("block is too large size=" + bytes);
            }
            Buffer.BlockCopy(buffer, bytePos, block, blockOfs, bytes);
            bytePos += bytes;
        }
    }
}
