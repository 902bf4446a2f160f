// Stand-in for the MiniMessagePack library's MiniMessagePacker; the MessagePack package does the encoding.
using System;
using System.Buffers;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using MessagePack;

namespace MiniMessagePack
{
	/// <summary>
	/// Unpacks maps as Dictionary&lt;string,object&gt;, arrays as List&lt;object&gt;, integers as int
	/// when they fit (long otherwise), floats as double and binary as byte[].
	/// </summary>
	public class MiniMessagePacker
	{
		public byte[] Pack(object obj)
		{
			ArrayBufferWriter<byte> buffer = new ArrayBufferWriter<byte>();
			MessagePackWriter writer = new MessagePackWriter(buffer);
			Write(ref writer, obj);
			writer.Flush();
			return buffer.WrittenSpan.ToArray();
		}

		public object Unpack(byte[] data)
		{
			MessagePackReader reader = new MessagePackReader(new ReadOnlySequence<byte>(data));
			return Read(ref reader);
		}

		static void Write(ref MessagePackWriter writer, object obj)
		{
			if (obj == null)
			{
				writer.WriteNil();
			}
			else if (obj is string || obj is char)
			{
				writer.Write(obj.ToString());
			}
			else if (obj is bool)
			{
				writer.Write((bool)obj);
			}
			else if (obj is byte[])
			{
				writer.Write((byte[])obj);
			}
			else if (obj is float)
			{
				writer.Write((float)obj);
			}
			else if (obj is double)
			{
				writer.Write((double)obj);
			}
			else if (obj is ulong)
			{
				writer.Write((ulong)obj);
			}
			else if (obj is sbyte || obj is byte || obj is short || obj is ushort || obj is int || obj is uint || obj is long)
			{
				writer.Write(Convert.ToInt64(obj, CultureInfo.InvariantCulture));
			}
			else if (obj is IDictionary)
			{
				IDictionary dict = (IDictionary)obj;
				writer.WriteMapHeader(dict.Count);
				foreach (DictionaryEntry e in dict)
				{
					Write(ref writer, e.Key);
					Write(ref writer, e.Value);
				}
			}
			else if (obj is IEnumerable)
			{
				List<object> items = new List<object>();
				foreach (object item in (IEnumerable)obj)
				{
					items.Add(item);
				}
				writer.WriteArrayHeader(items.Count);
				foreach (object item in items)
				{
					Write(ref writer, item);
				}
			}
			else
			{
				writer.Write(Convert.ToString(obj, CultureInfo.InvariantCulture));
			}
		}

		static object Read(ref MessagePackReader reader)
		{
			switch (reader.NextMessagePackType)
			{
			case MessagePackType.Nil:
				reader.ReadNil();
				return null;
			case MessagePackType.Boolean:
				return reader.ReadBoolean();
			case MessagePackType.Integer:
				long n = reader.ReadInt64();
				if (n >= int.MinValue && n <= int.MaxValue)
				{
					return (int)n;
				}
				return n;
			case MessagePackType.Float:
				return reader.ReadDouble();
			case MessagePackType.String:
				return reader.ReadString();
			case MessagePackType.Binary:
				return reader.ReadBytes().Value.ToArray();
			case MessagePackType.Array:
				int length = reader.ReadArrayHeader();
				List<object> list = new List<object>(length);
				for (int i = 0; i < length; i++)
				{
					list.Add(Read(ref reader));
				}
				return list;
			case MessagePackType.Map:
				int count = reader.ReadMapHeader();
				Dictionary<string, object> dict = new Dictionary<string, object>(count);
				for (int i = 0; i < count; i++)
				{
					string key = Convert.ToString(Read(ref reader), CultureInfo.InvariantCulture);
					dict[key] = Read(ref reader);
				}
				return dict;
			default:
				throw new NotSupportedException("MessagePack type " + reader.NextMessagePackType + " is not unpacked");
			}
		}
	}
}
