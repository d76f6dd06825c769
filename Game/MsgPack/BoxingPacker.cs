/*
 * Serializes object graphs to MessagePack through MsgPackWriter and reads them back through
 * MsgPackReader as boxed values. Pack dispatches on the runtime type: null becomes nil, primitives
 * go to the matching Write overload, an IDictionary or an array of KeyValuePair becomes a map, and
 * other arrays become arrays, recursing into each element. Unpack reads one token and builds an
 * integer, bool, float, byte array, object array or Dictionary<object, object>, recursing for
 * containers. The byte-array overloads wrap the buffer in a MemoryStream. When the stream can
 * seek, declared container lengths are checked against the remaining bytes before anything is
 * allocated.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace MsgPack {
    public class BoxingPacker {
        /// <summary>
        /// The open generic definition KeyValuePair&lt;,&gt;, cached once so arrays of any
        /// KeyValuePair&lt;K,V&gt; can be recognized.
        /// </summary>
        static Type KeyValuePairDefinitionType;

        static BoxingPacker() {
            KeyValuePairDefinitionType = typeof(KeyValuePair<object, object>).GetGenericTypeDefinition();
        }

        public void Pack(Stream strm, object o) {
            MsgPackWriter writer = new MsgPackWriter(strm);
            Pack(writer, o);
        }

        /// <summary>
        /// Writes into an in-memory stream and copies its contents out with ToArray before the
        /// using block disposes it.
        /// </summary>
        public byte[] Pack(object o) {
            using(MemoryStream ms = new MemoryStream()) {
                Pack(ms, o);

                return ms.ToArray();
            }
        }

        void Pack(MsgPackWriter writer, object o) {
            if(o == null) {
                writer.WriteNil();
                return;
            }

            Type t = o.GetType();

            // IsPrimitive is also true for char, IntPtr and UIntPtr. These match no branch below
            // and throw NotSupportedException.
            if(t.IsPrimitive) {
                if(t.Equals(typeof(int))) {
                    // Each cast unboxes to the exact type. This is why the type is compared first:
                    // unboxing to a different type throws InvalidCastException.
                    writer.Write((int)o);
                } else if(t.Equals(typeof(uint))) {
                    writer.Write((uint)o);
                } else if(t.Equals(typeof(float))) {
                    writer.Write((float)o);
                } else if(t.Equals(typeof(double))) {
                    writer.Write((double)o);
                } else if(t.Equals(typeof(long))) {
                    writer.Write((long)o);
                } else if(t.Equals(typeof(ulong))) {
                    writer.Write((ulong)o);
                } else if(t.Equals(typeof(bool))) {
                    writer.Write((bool)o);
                } else if(t.Equals(typeof(byte))) {
                    writer.Write((byte)o);
                } else if(t.Equals(typeof(sbyte))) {
                    writer.Write((sbyte)o);
                } else if(t.Equals(typeof(short))) {
                    writer.Write((short)o);
                } else if(t.Equals(typeof(ushort))) {
                    writer.Write((ushort)o);
                } else {
                    throw new NotSupportedException();
                }
                return;
            }

            // Dictionaries are tested before arrays. Each entry is written key first and then
            // value, in enumeration order, after a header that carries the entry count.
            var dict = o as System.Collections.IDictionary;
            if(dict != null) {
                writer.WriteMapHeader(dict.Count);
                foreach(System.Collections.DictionaryEntry e in dict) {
                    Pack(writer, e.Key);
                    Pack(writer, e.Value);
                }
                return;
            }

            if(t.IsArray) {
                Array array = (Array)o;
                Type elemType = t.GetElementType();

                // Check if the element type is (derived from) KeyValuePair<,>
                if(elemType.IsGenericType && elemType.GetGenericTypeDefinition().Equals(KeyValuePairDefinitionType)) {
                    // Key and Value are read by reflection because the element type's generic
                    // arguments vary from array to array.
                    PropertyInfo piKey = elemType.GetProperty("Key");
                    PropertyInfo piValue = elemType.GetProperty("Value");
                    writer.WriteMapHeader(array.Length);
                    foreach(object item in array) {
                        Pack(writer, piKey.GetValue(item, null));
                        Pack(writer, piValue.GetValue(item, null));
                    }
                    return;
                }

                writer.WriteArrayHeader(array.Length);
                foreach(object item in array) {
                    Pack(writer, item);
                }
                return;
            }
        }

        public object Unpack(Stream strm) {
            MsgPackReader reader = new MsgPackReader(strm);
            // The stream is passed along so CheckAvailable can compare declared lengths against
            // it.
            return Unpack(reader, strm);
        }

        public object Unpack(byte[] buf, int offset, int size) {
            using(MemoryStream ms = new MemoryStream(buf, offset, size)) {
                return Unpack(ms);
            }
        }

        public object Unpack(byte[] buf) {
            // A null buffer throws at buf.Length.
            return Unpack(buf, 0, buf.Length);
        }

        object Unpack(MsgPackReader reader) {
            // Passes no stream, so CheckAvailable skips every length check on this path.
            return Unpack(reader, null);
        }

        static void CheckAvailable(Stream strm, long needed) {
            // Every element takes at least one byte, so a declared length larger than the
            // remaining bytes cannot be valid. For example, an Array32 header claiming 1,000,000
            // items with 10 bytes left throws here instead of allocating object[1000000]. Null or
            // non-seekable streams skip the check.
            if(strm != null && strm.CanSeek && needed > strm.Length - strm.Position) {
                throw new System.FormatException();
            }
        }

        object Unpack(MsgPackReader reader, Stream strm) {
            // Read fails when input runs out. This also happens when a container is cut off
            // partway through, and it surfaces as FormatException.
            if(!reader.Read()) {
                throw new System.FormatException();
            }

            switch(reader.Type) {
                case TypePrefixes.Int8:
                    // Int8 through Int32 and both fixnum forms all return ValueSigned, so every
                    // width up to 32 bits comes back as the same boxed type. Only Int64 uses
                    // ValueSigned64.
                    return reader.ValueSigned;
                case TypePrefixes.Int16:
                    return reader.ValueSigned;
                case TypePrefixes.Int32:
                    return reader.ValueSigned;
                case TypePrefixes.NegativeFixNum:
                    return reader.ValueSigned;
                case TypePrefixes.PositiveFixNum:
                    return reader.ValueSigned;
                case TypePrefixes.Int64:
                    return reader.ValueSigned64;

                case TypePrefixes.UInt8:
                    return reader.ValueUnsigned;
                case TypePrefixes.UInt16:
                    return reader.ValueUnsigned;
                case TypePrefixes.UInt32:
                    return reader.ValueUnsigned;
                case TypePrefixes.UInt64:
                    return reader.ValueUnsigned64;

                case TypePrefixes.True:
                    return true;
                case TypePrefixes.False:
                    return false;

                case TypePrefixes.Float:
                    return reader.ValueFloat;

                case TypePrefixes.Double:
                    return reader.ValueDouble;

                case TypePrefixes.Nil:
                    return null;

                case TypePrefixes.Raw16:
                case TypePrefixes.Raw32:
                case TypePrefixes.FixRaw: {
                        CheckAvailable(strm, reader.Length);
                        byte[] a = new byte[reader.Length];
                        // Raw payloads, strings included, come back as byte[] and are not decoded
                        // to string.
                        reader.ReadValueRaw(a, 0, a.Length);
                        return a;
                    }

                case TypePrefixes.Array16:
                case TypePrefixes.Array32:
                case TypePrefixes.FixArray: {
                        CheckAvailable(strm, reader.Length);
                        object[] a = new object[reader.Length];
                        for(int i = 0; i < a.Length; i++) {
                            a[i] = Unpack(reader, strm);
                        }
                        return a;
                    }

                case TypePrefixes.Map16:
                case TypePrefixes.Map32:
                case TypePrefixes.FixMap: {
                        // A map needs a key and a value per entry, so it needs at least two bytes
                        // per declared entry.
                        CheckAvailable(strm, 2L * reader.Length);
                        // The length is cast to int for the capacity. Dictionary.Add throws
                        // ArgumentException on duplicate keys. Keys that are byte[] compare by
                        // reference, so two equal raw keys do not collide.
                        IDictionary<object, object> dic = new Dictionary<object, object>((int)reader.Length);
              
                        int count = (int)reader.Length;
                        for (int i = 0; i < count; ++i) {
                            object key = Unpack(reader, strm);
                            object val = Unpack(reader, strm);
                            dic.Add(key, val);
                        }
                        return dic;
                    }
			
                default:
                    // Any prefix not listed above is rejected.
                    throw new System.FormatException();
            }
        }
    }

}
