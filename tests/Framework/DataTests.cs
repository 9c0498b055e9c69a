using System.Collections.Generic;
using DALRARA.SwitchBlade.MiniJSON;
using SwitchBlade.Core.Data;
using SwitchBlade.Core.IO.Serialization;
using Xunit;

public class DataTests
{
    [Fact]
    public void ByteBufferSerializeHelperRoundTripsEachType()
    {
        ByteBuffer buffer = new ByteBuffer();
        ByteBufferSerializeHelper.WriteBoolean(buffer, true);
        ByteBufferSerializeHelper.WriteBooleanList(buffer, new List<bool> { false, true });
        ByteBufferSerializeHelper.WriteInt16(buffer, -1234);
        ByteBufferSerializeHelper.WriteInt32(buffer, -123456789);
        ByteBufferSerializeHelper.WriteInt64(buffer, 1234567890123L);
        ByteBufferSerializeHelper.WriteInt64List(buffer, new List<long> { -1L, long.MaxValue });
        ByteBufferSerializeHelper.WriteFloat64(buffer, 3.25);
        ByteBufferSerializeHelper.WriteFloat64List(buffer, new List<double> { 0.5, -2.0 });
        ByteBufferSerializeHelper.WriteUnicodeString(buffer, "héllo ✓");
        ByteBufferSerializeHelper.WriteUnicodeStringList(buffer, new List<string> { "a", "" });
        ByteBufferSerializeHelper.WriteASCIIString(buffer, "plain");

        IByteBuffer read = new ByteBuffer(buffer.GetAllBytes());
        int index = 0;
        Assert.True(ByteBufferSerializeHelper.ReadBoolean(read, ref index));
        Assert.Equal(new List<bool> { false, true }, ByteBufferSerializeHelper.ReadBooleanList(read, ref index));
        Assert.Equal((short)-1234, ByteBufferSerializeHelper.ReadInt16(read, ref index));
        Assert.Equal(-123456789, ByteBufferSerializeHelper.ReadInt32(read, ref index));
        Assert.Equal(1234567890123L, ByteBufferSerializeHelper.ReadInt64(read, ref index));
        Assert.Equal(new List<long> { -1L, long.MaxValue }, ByteBufferSerializeHelper.ReadInt64List(read, ref index));
        Assert.Equal(3.25, ByteBufferSerializeHelper.ReadFloat64(read, ref index));
        Assert.Equal(new List<double> { 0.5, -2.0 }, ByteBufferSerializeHelper.ReadFloat64List(read, ref index));
        Assert.Equal("héllo ✓", ByteBufferSerializeHelper.ReadUnicodeString(read, ref index));
        Assert.Equal(new List<string> { "a", "" }, ByteBufferSerializeHelper.ReadUnicodeStringList(read, ref index));
        Assert.Equal("plain", ByteBufferSerializeHelper.ReadASCIIString(read, ref index));
        Assert.Equal(read.LengthOfData, index);
    }

    [Fact]
    public void MutableDataContainerKeepsValuesThroughBytesAndJson()
    {
        MutableDataContainer container = new MutableDataContainer();
        container.SetValue("flag", true);
        container.SetValue("count", 42);
        container.SetValue("big", 9000000000L);
        container.SetValue("ratio", 0.25);
        container.SetValue("name", "hero");
        container.SetValue("tags", new List<string> { "x", "y" });
        MutableDataContainer child = new MutableDataContainer();
        child.SetValue("level", 3);
        container.SetValue("child", child);
        Assert.Equal(7, new List<string>(container.GetKeys()).Count);
        Assert.Equal("fallback", container.GetStringValue("missing", "fallback"));
        int wrongType;
        Assert.False(container.TryGetIntValue("name", out wrongType));

        ByteBuffer buffer = new ByteBuffer();
        container.Serialize(buffer);
        int index = 0;
        MutableDataContainer fromBytes = new MutableDataContainer(new ByteBuffer(buffer.GetAllBytes()), ref index);
        AssertSame(fromBytes);

        IMutableDataContainer fromJson = MutableDataContainer.JSONToMutableDataContainer(container.ToJSON());
        AssertSame(fromJson);

        container.RemoveValue("flag");
        Assert.False(container.ContainsKey("flag"));
        container.Clear();
        Assert.Empty(container.GetKeys());
    }

    private static void AssertSame(IMutableDataContainer copy)
    {
        Assert.True(copy.GetBoolValue("flag"));
        Assert.Equal(42, copy.GetIntValue("count"));
        Assert.Equal(9000000000L, copy.GetLongValue("big"));
        Assert.Equal(0.25, copy.GetDoubleValue("ratio"));
        Assert.Equal("hero", copy.GetStringValue("name"));
        Assert.Equal(new[] { "x", "y" }, copy.GetStringListValue("tags"));
        Assert.Equal(3, copy.GetMutableDataContainerValue("child").GetIntValue("level"));
    }

    [Fact]
    public void MiniJsonRoundTripsNestedValues()
    {
        string json = "{\"name\":\"a \\\"quoted\\\" line\\n\",\"n\":-12,\"f\":1.5,\"ok\":true,\"none\":null,\"list\":[1,\"two\",{\"three\":3}]}";
        Dictionary<string, object> parsed = (Dictionary<string, object>)Json.Deserialize(json);
        Assert.Equal("a \"quoted\" line\n", parsed["name"]);
        Assert.Equal(-12L, parsed["n"]);
        Assert.Equal(1.5, parsed["f"]);
        Assert.Equal(true, parsed["ok"]);
        Assert.Null(parsed["none"]);
        List<object> list = (List<object>)parsed["list"];
        Assert.Equal(3L, ((Dictionary<string, object>)list[2])["three"]);
        Dictionary<string, object> again = (Dictionary<string, object>)Json.Deserialize(Json.Serialize(parsed));
        Assert.Equal(parsed["name"], again["name"]);
        Assert.Equal(parsed["f"], again["f"]);
        Assert.Equal("two", ((List<object>)again["list"])[1]);
        Assert.Null(Json.Deserialize("{\"broken\":"));
    }
}
