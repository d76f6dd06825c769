/*
 * Checks the MsgPack code in both directions. BoxingPacker round trips cover boxed primitives,
 * arrays and maps. Malformed input must fail, and a MsgPackReader must read back what a
 * MsgPackWriter wrote. The comparisons go through object equality, so they pin down the boxed type
 * Unpack returns as well as the value.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MsgPack;
using Xunit;

public class MsgPackTests
{
    static readonly BoxingPacker packer = new BoxingPacker();

    [Fact]
    public void PrimitivesRoundTripAsUnpackBoxesThem()
    {
        // A byte comes back as a boxed int, not a byte. Likewise, positive values such as 200 from
        // an int or 60000 from a ushort come back as uint, while negatives come back as int or
        // long.
        Assert.Equal(5, packer.Unpack(packer.Pack((byte)5)));
        Assert.Equal(-3, packer.Unpack(packer.Pack((sbyte)-3)));
        Assert.Equal(-100, packer.Unpack(packer.Pack((sbyte)-100)));
        Assert.Equal(-1000, packer.Unpack(packer.Pack((short)-1000)));
        Assert.Equal(-100000, packer.Unpack(packer.Pack(-100000)));
        Assert.Equal(200u, packer.Unpack(packer.Pack(200)));
        Assert.Equal(60000u, packer.Unpack(packer.Pack((ushort)60000)));
        Assert.Equal(4000000000u, packer.Unpack(packer.Pack(4000000000u)));
        Assert.Equal(-5000000000L, packer.Unpack(packer.Pack(-5000000000L)));
        Assert.Equal(ulong.MaxValue, packer.Unpack(packer.Pack(ulong.MaxValue)));
        Assert.Equal(1.5f, packer.Unpack(packer.Pack(1.5f)));
        Assert.Equal(-2.25, packer.Unpack(packer.Pack(-2.25)));
        Assert.Equal(true, packer.Unpack(packer.Pack(true)));
        Assert.Null(packer.Unpack(packer.Pack(null)));
    }

    [Fact]
    public void ArraysAndMapsRoundTrip()
    {
        // Typed arrays come back as object[], so the inner int[] { 2, 3 } is compared as object[]
        // { 2, 3 }.
        object[] nested = (object[])packer.Unpack(packer.Pack(new object[] { 1, new int[] { 2, 3 }, null }));
        Assert.Equal(3, nested.Length);
        Assert.Equal(new object[] { 2, 3 }, nested[1]);

        // Twenty elements exceed what a fixed-size array header can count, so this takes the
        // longer array header path.
        int[] big = new int[20];
        Assert.Equal(20, ((object[])packer.Unpack(packer.Pack(big))).Length);

        // Any map comes back as Dictionary<object, object> with boxed int keys, whatever its key
        // and value types were.
        Dictionary<object, object> map = (Dictionary<object, object>)packer.Unpack(packer.Pack(new Dictionary<int, bool> { { 1, true }, { -2, false } }));
        Assert.Equal(true, map[1]);
        Assert.Equal(false, map[-2]);

        // An array of key-value pairs is packed as a map, not as an array.
        KeyValuePair<int, int>[] pairs = { new KeyValuePair<int, int>(7, 8) };
        Assert.Equal(8, ((Dictionary<object, object>)packer.Unpack(packer.Pack(pairs)))[7]);
    }

    [Fact]
    public void ShortOrOverLongInputIsAFormatError()
    {
        // Empty input and each truncated or malformed byte sequence must raise FormatException
        // rather than yield a partial value.
        Assert.Throws<FormatException>(() => packer.Unpack(new byte[0]));
        Assert.Throws<FormatException>(() => packer.Unpack(new byte[] { 0xcd, 0x01 }));
        Assert.Throws<FormatException>(() => packer.Unpack(new byte[] { 0xdd, 0x7f, 0xff, 0xff, 0xff, 0x01 }));
        Assert.Throws<FormatException>(() => packer.Unpack(new byte[] { 0x83, 0x01, 0x02 }));
        Assert.Throws<FormatException>(() => packer.Unpack(new byte[] { 0xa5, 0x41 }));
        Assert.Throws<FormatException>(() => packer.Unpack(new byte[] { 0xc1 }));
    }

    [Fact]
    public void ReaderReadsWhatTheWriterWrote()
    {
        MemoryStream ms = new MemoryStream();
        MsgPackWriter writer = new MsgPackWriter(ms);
        // 70000 does not fit in 16 bits. "héllo" is longer in UTF-8 bytes than in characters, and
        // 40 characters exceed the short string form, so each value uses a different header.
        writer.Write(70000);
        writer.Write("héllo");
        writer.Write(new string('x', 40));
        ms.Position = 0;
        MsgPackReader reader = new MsgPackReader(ms);

        Assert.Equal(70000, reader.ReadInt());
        Assert.Equal("héllo", reader.ReadString());
        Assert.Equal(new string('x', 40), reader.ReadString());
        // At end of stream Read returns false, and a typed read then throws.
        Assert.False(reader.Read());
        Assert.Throws<FormatException>(() => reader.ReadInt());
    }
}
