/*
 * Encodes values as msgpack bytes written straight to the stream, choosing for each number, string
 * and container header the smallest prefix that holds it. The narrower integer overloads widen to
 * long or ulong, so only those two methods pick a size, and raw, array and map headers share
 * WriteHeader. An array or map header gives only the count; the caller must then write that many
 * elements, or key and value pairs.
 */
using System;
using System.IO;
using System.Text;

namespace MsgPack {
    /// <summary>
    /// Writes msgpack values, each in its shortest form.
    /// </summary>
    public class MsgPackWriter {
        Stream _strm;
        /// <summary>
        /// Nine bytes: the prefix plus up to eight payload bytes.
        /// </summary>
        byte[] _buf = new byte[9];

        public MsgPackWriter(Stream strm) {
            _strm = strm;
        }

        void WriteBigEndian(TypePrefixes prefix, ulong v, int size) {
            _buf[0] = (byte)prefix;
            // Fills from the last byte back, taking the low byte each step, which gives big-endian
            // order: UInt16 with v 0x0102 writes cd 01 02; bits above size bytes are dropped.
            for(int i = size; i > 0; i--) {
                _buf[i] = (byte)v;
                v >>= 8;
            }
            _strm.Write(_buf, 0, size + 1);
        }

        public void WriteNil() {
            _strm.WriteByte((byte)TypePrefixes.Nil);
        }

        public void Write(bool x) {
            _strm.WriteByte((byte)(x ? TypePrefixes.True : TypePrefixes.False));
        }

        public void Write(float x) {
            WriteBigEndian(TypePrefixes.Float, (uint)BitConverter.SingleToInt32Bits(x), 4);
        }

        public void Write(double x) {
            WriteBigEndian(TypePrefixes.Double, (ulong)BitConverter.DoubleToInt64Bits(x), 8);
        }

        public void Write(byte x) {
            Write((ulong)x);
        }

        public void Write(ushort x) {
            Write((ulong)x);
        }

        public void Write(uint x) {
            Write((ulong)x);
        }

        public void Write(ulong x) {
            // For example 127 is the single byte 7f, 200 is cc c8, and 70000 is ce 00 01 11 70.
            if(x <= 0x7f) {
                _strm.WriteByte((byte)x);
            } else if(x <= byte.MaxValue) {
                WriteBigEndian(TypePrefixes.UInt8, x, 1);
            } else if(x <= ushort.MaxValue) {
                WriteBigEndian(TypePrefixes.UInt16, x, 2);
            } else if(x <= uint.MaxValue) {
                WriteBigEndian(TypePrefixes.UInt32, x, 4);
            } else {
                WriteBigEndian(TypePrefixes.UInt64, x, 8);
            }
        }

        public void Write(sbyte x) {
            Write((long)x);
        }

        public void Write(short x) {
            Write((long)x);
        }

        public void Write(int x) {
            Write((long)x);
        }

        /// <summary>
        /// Non-negative values take the unsigned forms, as msgpack's shortest form does.
        /// </summary>
        public void Write(long x) {
            if(x >= 0) {
                Write((ulong)x);
            } else if(x >= -32) {
                // -32 to -1 fit a negative fixnum: -1 is written as ff, which the reader's sbyte
                // cast turns back into -1.
                _strm.WriteByte((byte)x);
            } else if(x >= sbyte.MinValue) {
                // The ulong cast keeps the two's complement bits and WriteBigEndian keeps only the
                // low bytes, so -100 writes d0 9c.
                WriteBigEndian(TypePrefixes.Int8, (ulong)x, 1);
            } else if(x >= short.MinValue) {
                WriteBigEndian(TypePrefixes.Int16, (ulong)x, 2);
            } else if(x >= int.MinValue) {
                WriteBigEndian(TypePrefixes.Int32, (ulong)x, 4);
            } else {
                WriteBigEndian(TypePrefixes.Int64, (ulong)x, 8);
            }
        }

        /// <summary>
        /// A raw holding the text as UTF-8.
        /// </summary>
        public void Write(string x) {
            byte[] raw = Encoding.UTF8.GetBytes(x);
            // The limit counts UTF-8 bytes, not characters: 31 bytes fit a fix raw as bf, 32 need
            // Raw16.
            WriteHeader(raw.Length, TypePrefixes.FixRaw, 31, TypePrefixes.Raw16, TypePrefixes.Raw32);
            _strm.Write(raw, 0, raw.Length);
        }

        public void WriteArrayHeader(int n) {
            WriteHeader(n, TypePrefixes.FixArray, 15, TypePrefixes.Array16, TypePrefixes.Array32);
        }

        public void WriteMapHeader(int n) {
            WriteHeader(n, TypePrefixes.FixMap, 15, TypePrefixes.Map16, TypePrefixes.Map32);
        }

        void WriteHeader(int n, TypePrefixes fix, int fixMax, TypePrefixes prefix16, TypePrefixes prefix32) {
            if(n <= fixMax) {
                // The count is ORed into the prefix's low bits, so an array of 3 is 93.
                _strm.WriteByte((byte)((byte)fix | n));
            } else if(n <= ushort.MaxValue) {
                WriteBigEndian(prefix16, (ulong)n, 2);
            } else {
                WriteBigEndian(prefix32, (ulong)n, 4);
            }
        }
    }
}
