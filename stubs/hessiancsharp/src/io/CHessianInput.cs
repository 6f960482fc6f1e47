// Stand-in for the hessiancsharp library (not the product's code): reads Hessian 1.0 calls, replies and values.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;

using hessiancsharp.util;

namespace hessiancsharp.io
{
    /// <summary>
    /// A typed map becomes an instance of the class its type names (else of the type expected there), its fields
    /// set by name and no constructor run; numbers are converted to the type expected.
    /// </summary>
    public class CHessianInput
    {
        private static readonly DateTime m_Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        private readonly Stream m_Stream;
        private readonly List<object> m_Refs = new List<object>();
        private int m_Peeked = -1;

        public CHessianInput(Stream _Stream)
        {
            m_Stream = _Stream;
        }

        /// <summary>
        /// Reads the head of a call and gives the method's name; the arguments follow (ReadObject), then ReadEnd.
        /// </summary>
        public string ReadCallStart()
        {
            Expect('c');
            ReadByte();
            ReadByte();
            SkipHeaders();
            Expect('m');
            return ReadChars(ReadShort());
        }

        /// <summary>
        /// Reads a whole reply: its value as _Expected, or a CHessianException for a fault.
        /// </summary>
        public object ReadReply(Type _Expected)
        {
            Expect('r');
            ReadByte();
            ReadByte();
            SkipHeaders();
            if (Peek() == 'f')
            {
                ReadByte();
                Hashtable fault = new Hashtable();
                while (Peek() != 'z')
                {
                    object key = ReadObject(typeof(string));
                    fault[key] = ReadObject(typeof(object));
                }
                ReadEnd();
                throw new CHessianException(fault["code"] as string, fault["message"] as string);
            }
            object value = ReadObject(_Expected);
            ReadEnd();
            return value;
        }

        public bool IsEnd()
        {
            return Peek() == 'z';
        }

        public void ReadEnd()
        {
            Expect('z');
        }

        public object ReadObject(Type _Expected)
        {
            int tag = ReadByte();
            switch (tag)
            {
                case 'N':
                    return null;
                case 'T':
                    return Convert(true, _Expected);
                case 'F':
                    return Convert(false, _Expected);
                case 'I':
                    return Convert((int)ReadLong(4), _Expected);
                case 'L':
                    return Convert(ReadLong(8), _Expected);
                case 'D':
                    return Convert(BitConverter.Int64BitsToDouble(ReadLong(8)), _Expected);
                case 'd':
                    return m_Epoch.AddMilliseconds(ReadLong(8)).ToLocalTime();
                case 'S':
                case 's':
                case 'X':
                case 'x':
                    string text = ReadChunks(tag, true) as string;
                    if (_Expected == typeof(char))
                        return text.Length > 0 ? text[0] : '\0';
                    return text;
                case 'B':
                case 'b':
                    return ReadChunks(tag, false);
                case 'R':
                    return m_Refs[(int)ReadLong(4)];
                case 'V':
                    return ReadList(_Expected);
                case 'M':
                    return ReadMap(_Expected);
                default:
                    throw new CHessianException("Unknown Hessian tag '" + (char)tag + "'");
            }
        }

        private object ReadList(Type _Expected)
        {
            int refIdx = m_Refs.Count;
            m_Refs.Add(null);
            Type listType = null;
            if (Peek() == 't')
            {
                ReadByte();
                listType = CTypes.Find(ReadChars(ReadShort()));
            }
            if (Peek() == 'l')
            {
                ReadByte();
                ReadLong(4);
            }
            if (listType == null || !listType.IsArray)
                listType = (_Expected != null && _Expected.IsArray) ? _Expected : typeof(object[]);
            Type element = listType.GetElementType();

            ArrayList items = new ArrayList();
            while (Peek() != 'z')
                items.Add(ReadObject(element));
            ReadEnd();

            Array result = Array.CreateInstance(element, items.Count);
            items.CopyTo(result);
            m_Refs[refIdx] = result;
            return result;
        }

        private object ReadMap(Type _Expected)
        {
            Type type = null;
            if (Peek() == 't')
            {
                ReadByte();
                type = CTypes.Find(ReadChars(ReadShort()));
            }
            if (type == null && _Expected != null && _Expected != typeof(object) && !_Expected.IsAbstract && !_Expected.IsInterface)
                type = _Expected;

            if (type == null || typeof(IDictionary).IsAssignableFrom(type))
            {
                IDictionary map = (type == null) ? new Hashtable() : (IDictionary)Activator.CreateInstance(type);
                m_Refs.Add(map);
                while (Peek() != 'z')
                {
                    object key = ReadObject(typeof(object));
                    map[key] = ReadObject(typeof(object));
                }
                ReadEnd();
                return map;
            }

            object obj = FormatterServices.GetUninitializedObject(type);
            m_Refs.Add(obj);
            while (Peek() != 'z')
            {
                string name = ReadObject(typeof(string)) as string;
                FieldInfo fi = CTypes.FieldOf(type, name);
                object value = ReadObject(fi == null ? typeof(object) : fi.FieldType);
                if (fi != null)
                    fi.SetValue(obj, value);
            }
            ReadEnd();
            return obj;
        }

        private static object Convert(object _Value, Type _Expected)
        {
            if (_Expected == null || _Expected == typeof(object) || _Expected.IsInstanceOfType(_Value))
                return _Value;
            Type target = Nullable.GetUnderlyingType(_Expected) ?? _Expected;
            if (target.IsEnum)
                return Enum.ToObject(target, System.Convert.ChangeType(_Value, Enum.GetUnderlyingType(target)));
            if (target == typeof(ulong) && _Value is long)
                return unchecked((ulong)(long)_Value);
            if (target == typeof(uint) && _Value is long)
                return unchecked((uint)(long)_Value);
            return System.Convert.ChangeType(_Value, target);
        }

        /// <summary>
        /// A string or binary value: 's'/'b' chunks then a final 'S'/'B' chunk.
        /// </summary>
        private object ReadChunks(int _Tag, bool _Text)
        {
            StringBuilder sb = new StringBuilder();
            MemoryStream bytes = new MemoryStream();
            while (true)
            {
                int len = ReadShort();
                if (_Text)
                    sb.Append(ReadChars(len));
                else
                {
                    byte[] chunk = ReadExactly(len);
                    bytes.Write(chunk, 0, chunk.Length);
                }
                if (_Tag == 'S' || _Tag == 'X' || _Tag == 'B')
                    break;
                _Tag = ReadByte();
            }
            if (_Text)
                return sb.ToString();
            return bytes.ToArray();
        }

        private string ReadChars(int _Count)
        {
            StringBuilder sb = new StringBuilder(_Count);
            for (int i = 0; i < _Count; i++)
            {
                int b = ReadByte();
                if (b < 0x80)
                    sb.Append((char)b);
                else if ((b & 0xE0) == 0xC0)
                    sb.Append((char)(((b & 0x1F) << 6) | (ReadByte() & 0x3F)));
                else
                {
                    int b2 = ReadByte();
                    sb.Append((char)(((b & 0x0F) << 12) | ((b2 & 0x3F) << 6) | (ReadByte() & 0x3F)));
                }
            }
            return sb.ToString();
        }

        private void SkipHeaders()
        {
            while (Peek() == 'H')
            {
                ReadByte();
                ReadChars(ReadShort());
                ReadObject(typeof(object));
            }
        }

        private void Expect(char _Tag)
        {
            int tag = ReadByte();
            if (tag != _Tag)
                throw new CHessianException(string.Format("Expected '{0}' and read '{1}'", _Tag, (char)tag));
        }

        private int ReadShort()
        {
            return (int)ReadLong(2);
        }

        private long ReadLong(int _Count)
        {
            long value = 0;
            for (int i = 0; i < _Count; i++)
                value = (value << 8) | (uint)ReadByte();
            if (_Count == 4)
                value = (int)value;
            return value;
        }

        private byte[] ReadExactly(int _Count)
        {
            byte[] buf = new byte[_Count];
            for (int i = 0; i < _Count; i++)
                buf[i] = (byte)ReadByte();
            return buf;
        }

        private int Peek()
        {
            if (m_Peeked < 0)
                m_Peeked = ReadByte();
            return m_Peeked;
        }

        private int ReadByte()
        {
            int b = m_Peeked;
            if (b >= 0)
                m_Peeked = -1;
            else
                b = m_Stream.ReadByte();
            if (b < 0)
                throw new CHessianException("Hessian stream ended early");
            return b;
        }
    }
}
