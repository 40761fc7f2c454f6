// Stand-in for the Photon wire protocol (not Photon's own): how the Photon server stand-in and a client in another
// process talk over loopback TCP. Each message is one value, its length first: the client sends
// {"Connect", appId, profile} and then an {operation, arguments...} array for each PhotonPeer call; the server
// sends {code, data} for each event. A value is null, a bool, byte, short, int, long, float, double, string,
// Hashtable, an array of one of those, or a CustomValue.
using System;
using System.Collections;
using System.IO;

namespace LocalServers
{
	// A value of a client library's own type, as its parts: the PUN stand-in sends the engine's Vector3 and
	// Quaternion and its PhotonPlayer so.
	public sealed class CustomValue
	{
		public readonly char Type;
		public readonly object[] Parts;

		public CustomValue(char type, params object[] parts)
		{
			Type = type;
			Parts = parts;
		}
	}

	internal static class PhotonWire
	{
		// A value's tag is its type's place here plus one (0 is null); an array's elements are tagged by this place.
		static readonly Type[] types =
		{
			typeof(object), typeof(bool), typeof(byte), typeof(short), typeof(int), typeof(long), typeof(float),
			typeof(double), typeof(string), typeof(Hashtable), typeof(Array), typeof(CustomValue)
		};

		public static void Write(Stream stream, object value)
		{
			var buffer = new MemoryStream();
			var writer = new BinaryWriter(buffer);
			writer.Write(0);
			WriteValue(writer, value);
			writer.Seek(0, SeekOrigin.Begin);
			writer.Write((int)buffer.Length - 4);
			stream.Write(buffer.GetBuffer(), 0, (int)buffer.Length);
			stream.Flush();
		}

		// Throws EndOfStreamException when the other side has closed the connection.
		public static object Read(Stream stream)
		{
			var length = new byte[4];
			stream.ReadExactly(length);
			var body = new byte[BitConverter.ToInt32(length, 0)];
			stream.ReadExactly(body);
			return ReadValue(new BinaryReader(new MemoryStream(body)));
		}

		static int Tag(Type type)
		{
			if (type.IsArray) return Array.IndexOf(types, typeof(Array));
			int tag = Array.IndexOf(types, type);
			if (tag < 0) throw new NotSupportedException("Photon can't send a " + type);
			return tag;
		}

		static void WriteValue(BinaryWriter w, object v)
		{
			if (v == null)
			{
				w.Write((byte)0);
				return;
			}
			w.Write((byte)(Tag(v.GetType()) + 1));
			switch (v)
			{
				case bool b: w.Write(b); break;
				case byte b: w.Write(b); break;
				case short s: w.Write(s); break;
				case int i: w.Write(i); break;
				case long l: w.Write(l); break;
				case float f: w.Write(f); break;
				case double d: w.Write(d); break;
				case string s: w.Write(s); break;
				case Hashtable h:
					w.Write(h.Count);
					foreach (DictionaryEntry e in h)
					{
						WriteValue(w, e.Key);
						WriteValue(w, e.Value);
					}
					break;
				case Array a:
					w.Write((byte)Tag(a.GetType().GetElementType()));
					w.Write(a.Length);
					foreach (var e in a) WriteValue(w, e);
					break;
				case CustomValue c:
					w.Write(c.Type);
					WriteValue(w, c.Parts);
					break;
			}
		}

		static object ReadValue(BinaryReader r)
		{
			int tag = r.ReadByte();
			if (tag == 0) return null;
			Type type = types[tag - 1];
			if (type == typeof(bool)) return r.ReadBoolean();
			if (type == typeof(byte)) return r.ReadByte();
			if (type == typeof(short)) return r.ReadInt16();
			if (type == typeof(int)) return r.ReadInt32();
			if (type == typeof(long)) return r.ReadInt64();
			if (type == typeof(float)) return r.ReadSingle();
			if (type == typeof(double)) return r.ReadDouble();
			if (type == typeof(string)) return r.ReadString();
			if (type == typeof(Hashtable))
			{
				var h = new Hashtable();
				for (int n = r.ReadInt32(); n > 0; n--) h[ReadValue(r)] = ReadValue(r);
				return h;
			}
			if (type == typeof(Array))
			{
				var a = Array.CreateInstance(types[r.ReadByte()], r.ReadInt32());
				for (int i = 0; i < a.Length; i++) a.SetValue(ReadValue(r), i);
				return a;
			}
			char custom = r.ReadChar();
			return new CustomValue(custom, (object[])ReadValue(r));
		}
	}
}
