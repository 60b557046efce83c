// Stand-in for ZeroFormatter (not served here): the two attributes and the serializer MMFMessage uses; Newtonsoft.Json does the work.
using System;
using System.Text;
using Newtonsoft.Json;

namespace ZeroFormatter
{
    /// <summary>Marks a type the serializer handles.</summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct)]
    public sealed class ZeroFormattableAttribute : Attribute
    {
    }

    /// <summary>The position of a member in the serialized message.</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class IndexAttribute : Attribute
    {
        public IndexAttribute(int index)
        {
            Index = index;
        }

        public int Index { get; }
    }

    /// <summary>Turns a message into bytes and back, as UTF-8 JSON.</summary>
    public static class ZeroFormatterSerializer
    {
        public static byte[] Serialize<T>(T obj)
        {
            return Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(obj));
        }

        public static T Deserialize<T>(byte[] bytes)
        {
            return JsonConvert.DeserializeObject<T>(Encoding.UTF8.GetString(bytes));
        }
    }
}
