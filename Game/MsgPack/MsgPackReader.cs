/*
 * Decodes a msgpack byte stream one value at a time: Read consumes the prefix byte and any
 * fixed-size payload and stores the result in Type and the matching property, while a raw's bytes
 * stay in the stream for ReadValueRaw or ReadRawString to take next. ReadString, ReadInt,
 * ReadShort and ReadByte call Read themselves and check the kind. Each Read writes only the
 * properties its case sets, so the others keep values from earlier reads; callers test Type or the
 * Is methods before reading a value property.
 */
using System;
using System.IO;
using System.Text;

namespace MsgPack {
    /// <summary>
    /// Reads msgpack values one at a time. Read() steps to the next value and sets Type with its
    /// value, or Length for a raw, array or map; a raw's bytes follow and are read separately.
    /// </summary>
    public class MsgPackReader {
        Stream _strm;
        /// <summary>
        /// Eight bytes is the largest fixed payload (UInt64, Int64, Double), so ReadBigEndian never
        /// needs more; the buffer is reused by every read.
        /// </summary>
        byte[] _buf = new byte[8];

        public MsgPackReader(Stream strm) {
            _strm = strm;
        }

        public TypePrefixes Type { get; private set; }
        public bool ValueBoolean { get; private set; }
        public uint Length { get; private set; }
        public uint ValueUnsigned { get; private set; }
        public ulong ValueUnsigned64 { get; private set; }
        public int ValueSigned { get; private set; }
        public long ValueSigned64 { get; private set; }
        public float ValueFloat { get; private set; }
        public double ValueDouble { get; private set; }

        /// <summary>
        /// PositiveFixNum counts as both signed and unsigned because Read fills ValueSigned and
        /// ValueUnsigned for it; the 8-, 16- and 32-bit signed forms all land in ValueSigned.
        /// </summary>
        public bool IsSigned() {
            return Type == TypePrefixes.PositiveFixNum || Type == TypePrefixes.NegativeFixNum || Type == TypePrefixes.Int8 || Type == TypePrefixes.Int16 || Type == TypePrefixes.Int32;
        }

        public bool IsSigned64() {
            return Type == TypePrefixes.Int64;
        }

        public bool IsUnsigned() {
            return Type == TypePrefixes.PositiveFixNum || Type == TypePrefixes.UInt8 || Type == TypePrefixes.UInt16 || Type == TypePrefixes.UInt32;
        }

        public bool IsUnsigned64() {
            return Type == TypePrefixes.UInt64;
        }

        public bool IsBoolean() {
            return Type == TypePrefixes.True || Type == TypePrefixes.False;
        }

        public bool IsRaw() {
            return Type == TypePrefixes.FixRaw || Type == TypePrefixes.Raw16 || Type == TypePrefixes.Raw32;
        }

        public bool IsArray() {
            return Type == TypePrefixes.FixArray || Type == TypePrefixes.Array16 || Type == TypePrefixes.Array32;
        }

        public bool IsMap() {
            return Type == TypePrefixes.FixMap || Type == TypePrefixes.Map16 || Type == TypePrefixes.Map32;
        }

        /// <summary>
        /// False at the end of the stream. A value cut short, or an unknown prefix, throws FormatException.
        /// </summary>
        public bool Read() {
            // ReadByte gives -1 only at the end of the stream, the one case reported as false
            // rather than thrown.
            int x = _strm.ReadByte();
            if(x < 0) {
                return false;
            }

            // The fix forms are matched by range before any enum cast: 0x00-0x7f is the value
            // itself, 0x80-0x8f a map and 0x90-0x9f an array with the count in the low four bits,
            // 0xa0-0xbf a raw with the length in the low five bits, so 0xa5 is a 5-byte raw.
            if(x <= 0x7f) {
                Type = TypePrefixes.PositiveFixNum;
                ValueSigned = x;
                ValueUnsigned = (uint)x;
            } else if(x <= 0x8f) {
                Type = TypePrefixes.FixMap;
                Length = (uint)(x & 0x0f);
            } else if(x <= 0x9f) {
                Type = TypePrefixes.FixArray;
                Length = (uint)(x & 0x0f);
            } else if(x <= 0xbf) {
                Type = TypePrefixes.FixRaw;
                Length = (uint)(x & 0x1f);
            } else if(x >= 0xe0) {
                // 0xe0-0xff are negative fixnums; the sbyte cast sign-extends, so 0xff gives -1
                // and 0xe0 gives -32.
                Type = TypePrefixes.NegativeFixNum;
                ValueSigned = (sbyte)x;
            } else {
                // Only 0xc0-0xdf reach here; a byte with no case below, such as 0xc1, throws in
                // default after Type has already been set to it.
                Type = (TypePrefixes)x;
                switch(Type) {
                    case TypePrefixes.Nil:
                        break;
                    case TypePrefixes.False:
                    case TypePrefixes.True:
                        ValueBoolean = Type == TypePrefixes.True;
                        break;
                    case TypePrefixes.Float:
                        // The four bytes are reinterpreted as IEEE 754 bits, not converted
                        // numerically.
                        ValueFloat = BitConverter.Int32BitsToSingle((int)ReadBigEndian(4));
                        break;
                    case TypePrefixes.Double:
                        ValueDouble = BitConverter.Int64BitsToDouble((long)ReadBigEndian(8));
                        break;
                    case TypePrefixes.UInt8:
                        ValueUnsigned = (uint)ReadBigEndian(1);
                        break;
                    case TypePrefixes.UInt16:
                        ValueUnsigned = (uint)ReadBigEndian(2);
                        break;
                    case TypePrefixes.UInt32:
                        ValueUnsigned = (uint)ReadBigEndian(4);
                        break;
                    // UInt64 and Int64 use their own 64-bit properties, tested by IsUnsigned64 and
                    // IsSigned64, since they do not fit the 32-bit ones.
                    case TypePrefixes.UInt64:
                        ValueUnsigned64 = ReadBigEndian(8);
                        break;
                    case TypePrefixes.Int8:
                        // Casting through sbyte and short sign-extends, so Int8 byte ff yields -1
                        // and Int16 bytes ff fe yield -2.
                        ValueSigned = (sbyte)ReadBigEndian(1);
                        break;
                    case TypePrefixes.Int16:
                        ValueSigned = (short)ReadBigEndian(2);
                        break;
                    case TypePrefixes.Int32:
                        ValueSigned = (int)ReadBigEndian(4);
                        break;
                    case TypePrefixes.Int64:
                        ValueSigned64 = (long)ReadBigEndian(8);
                        break;
                    case TypePrefixes.Raw16:
                    case TypePrefixes.Array16:
                    case TypePrefixes.Map16:
                        // Length holds only the count; an array's or map's elements and a raw's
                        // bytes are read by later calls.
                        Length = (uint)ReadBigEndian(2);
                        break;
                    case TypePrefixes.Raw32:
                    case TypePrefixes.Array32:
                    case TypePrefixes.Map32:
                        Length = (uint)ReadBigEndian(4);
                        break;
                    default:
                        throw new FormatException();
                }
            }
            return true;
        }

        ulong ReadBigEndian(int size) {
            // One Read call must return all size bytes; any shorter count, including at the end of
            // the stream, throws FormatException.
            if(_strm.Read(_buf, 0, size) != size) {
                throw new FormatException();
            }
            ulong v = 0;
            for(int i = 0; i < size; i++) {
                // Big-endian accumulation: bytes 01 02 give 0x0102, which is 258.
                v = (v << 8) | _buf[i];
            }
            return v;
        }

        /// <summary>
        /// Reads up to count bytes of the current raw into buf; returns how many were read.
        /// </summary>
        public int ReadValueRaw(byte[] buf, int offset, int count) {
            int total = 0;
            int n;
            // Loops because a stream may hand back fewer bytes than asked; stops at count or when
            // Read returns 0, so a smaller total means the stream ended first.
            while(total < count && (n = _strm.Read(buf, offset + total, count - total)) > 0) {
                total += n;
            }
            return total;
        }

        public string ReadRawString() {
            // Uses Length from the last Read, so Read must have just returned a raw.
            return ReadRawString(new byte[Length]);
        }

        /// <summary>
        /// Reads the current raw as UTF-8 text, into buf where it is large enough.
        /// </summary>
        public string ReadRawString(byte[] buf) {
            // A buffer at least Length long is reused and only its first Length bytes decoded; a
            // shorter one is replaced, so the caller's array is then left unfilled.
            if(buf.Length < Length) {
                buf = new byte[Length];
            }
            int n = ReadValueRaw(buf, 0, (int)Length);
            if(n != Length) {
                throw new FormatException();
            }
            return Encoding.UTF8.GetString(buf, 0, n);
        }

        public byte ReadByte() {
            // The narrowing is unchecked: an encoded 300 comes back from ReadByte as 44.
            return (byte)ReadInteger();
        }

        public short ReadShort() {
            return (short)ReadInteger();
        }

        public int ReadInt() {
            return (int)ReadInteger();
        }

        /// <summary>
        /// Reads the next value, which must be a raw, as UTF-8 text.
        /// </summary>
        public string ReadString() {
            // Reaching the end of the stream is turned into FormatException here, the same as a
            // value that is not a raw.
            if(!Read() || !IsRaw()) {
                throw new FormatException();
            }
            return ReadRawString();
        }

        long ReadInteger() {
            if(!Read()) {
                throw new FormatException();
            }
            // The order matters only for PositiveFixNum, which both IsSigned and IsUnsigned accept
            // with the same result. A UInt64 above long.MaxValue wraps to a negative long, so all
            // ones gives -1. Nil, booleans, floats, raws, arrays and maps throw.
            if(IsSigned()) {
                return ValueSigned;
            }
            if(IsUnsigned()) {
                return ValueUnsigned;
            }
            if(IsSigned64()) {
                return ValueSigned64;
            }
            if(IsUnsigned64()) {
                return (long)ValueUnsigned64;
            }
            throw new FormatException();
        }
    }
}
