// Stand-in for the hessiancsharp library (not the product's code): writes Hessian 1.0 calls, replies and values.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;

using hessiancsharp.util;

namespace hessiancsharp.io
{
    /// <summary>
    /// Numbers up to 32 bits are 'I', wider ones 'L', fractions 'D'; an object is a map typed with its class name.
    /// </summary>
    public class CHessianOutput
    {
        private static readonly DateTime m_Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        private const int m_ChunkSize = 0x8000;

        private readonly Stream m_Stream;
        private readonly Dictionary<object, int> m_Refs = new Dictionary<object, int>(new CRefComparer());

        public CHessianOutput(Stream _Stream)
        {
            m_Stream = _Stream;
        }

        public void StartCall(string _Method)
        {
            m_Stream.WriteByte((byte)'c');
            m_Stream.WriteByte(1);
            m_Stream.WriteByte(0);
            m_Stream.WriteByte((byte)'m');
            WriteShort(_Method.Length);
            WriteChars(_Method, 0, _Method.Length);
        }

        public void StartReply()
        {
            m_Stream.WriteByte((byte)'r');
            m_Stream.WriteByte(1);
            m_Stream.WriteByte(0);
        }

        /// <summary>
        /// Ends a call or a reply.
        /// </summary>
        public void Complete()
        {
            m_Stream.WriteByte((byte)'z');
            m_Stream.Flush();
        }

        public void WriteFault(string _Code, string _Message)
        {
            m_Stream.WriteByte((byte)'f');
            WriteObject("code");
            WriteObject(_Code);
            WriteObject("message");
            WriteObject(_Message);
        }

        public void WriteObject(object _Value)
        {
            if (_Value == null)
            {
                m_Stream.WriteByte((byte)'N');
                return;
            }
            Type type = _Value.GetType();
            if (type.IsEnum)
            {
                _Value = Convert.ChangeType(_Value, Enum.GetUnderlyingType(type));
                type = _Value.GetType();
            }

            switch (Type.GetTypeCode(type))
            {
                case TypeCode.Boolean:
                    m_Stream.WriteByte((byte)((bool)_Value ? 'T' : 'F'));
                    return;
                case TypeCode.Byte:
                case TypeCode.SByte:
                case TypeCode.Int16:
                case TypeCode.UInt16:
                case TypeCode.Int32:
                    m_Stream.WriteByte((byte)'I');
                    WriteBytes(Convert.ToInt32(_Value), 4);
                    return;
                case TypeCode.UInt32:
                case TypeCode.Int64:
                    m_Stream.WriteByte((byte)'L');
                    WriteBytes(Convert.ToInt64(_Value), 8);
                    return;
                case TypeCode.UInt64:
                    m_Stream.WriteByte((byte)'L');
                    WriteBytes(unchecked((long)(ulong)_Value), 8);
                    return;
                case TypeCode.Single:
                case TypeCode.Double:
                case TypeCode.Decimal:
                    m_Stream.WriteByte((byte)'D');
                    WriteBytes(BitConverter.DoubleToInt64Bits(Convert.ToDouble(_Value)), 8);
                    return;
                case TypeCode.Char:
                case TypeCode.String:
                    WriteString(_Value.ToString());
                    return;
                case TypeCode.DateTime:
                    m_Stream.WriteByte((byte)'d');
                    WriteBytes((long)(((DateTime)_Value).ToUniversalTime() - m_Epoch).TotalMilliseconds, 8);
                    return;
            }

            byte[] bytes = _Value as byte[];
            if (bytes != null)
            {
                WriteBinary(bytes);
                return;
            }

            int refIdx;
            if (m_Refs.TryGetValue(_Value, out refIdx))
            {
                m_Stream.WriteByte((byte)'R');
                WriteBytes(refIdx, 4);
                return;
            }
            m_Refs[_Value] = m_Refs.Count;

            if (_Value is IDictionary)
            {
                m_Stream.WriteByte((byte)'M');
                foreach (DictionaryEntry de in (IDictionary)_Value)
                {
                    WriteObject(de.Key);
                    WriteObject(de.Value);
                }
                m_Stream.WriteByte((byte)'z');
            }
            else if (_Value is IList)
            {
                IList list = (IList)_Value;
                m_Stream.WriteByte((byte)'V');
                if (type.IsArray && type.GetElementType() != typeof(object))
                    WriteType("[" + CTypes.NameOf(type.GetElementType()));
                m_Stream.WriteByte((byte)'l');
                WriteBytes(list.Count, 4);
                foreach (object item in list)
                    WriteObject(item);
                m_Stream.WriteByte((byte)'z');
            }
            else
            {
                m_Stream.WriteByte((byte)'M');
                WriteType(CTypes.NameOf(type));
                foreach (FieldInfo fi in CTypes.FieldsOf(type))
                {
                    WriteObject(fi.Name);
                    WriteObject(fi.GetValue(_Value));
                }
                m_Stream.WriteByte((byte)'z');
            }
        }

        private void WriteType(string _Name)
        {
            m_Stream.WriteByte((byte)'t');
            WriteShort(_Name.Length);
            WriteChars(_Name, 0, _Name.Length);
        }

        private void WriteString(string _Text)
        {
            int offset = 0;
            while (_Text.Length - offset > m_ChunkSize)
            {
                m_Stream.WriteByte((byte)'s');
                WriteShort(m_ChunkSize);
                WriteChars(_Text, offset, m_ChunkSize);
                offset += m_ChunkSize;
            }
            m_Stream.WriteByte((byte)'S');
            WriteShort(_Text.Length - offset);
            WriteChars(_Text, offset, _Text.Length - offset);
        }

        private void WriteBinary(byte[] _Bytes)
        {
            int offset = 0;
            while (_Bytes.Length - offset > m_ChunkSize)
            {
                m_Stream.WriteByte((byte)'b');
                WriteShort(m_ChunkSize);
                m_Stream.Write(_Bytes, offset, m_ChunkSize);
                offset += m_ChunkSize;
            }
            m_Stream.WriteByte((byte)'B');
            WriteShort(_Bytes.Length - offset);
            m_Stream.Write(_Bytes, offset, _Bytes.Length - offset);
        }

        /// <summary>
        /// Each UTF-16 unit as UTF-8 (1 to 3 bytes): lengths on the wire count characters.
        /// </summary>
        private void WriteChars(string _Text, int _Offset, int _Count)
        {
            for (int i = _Offset; i < _Offset + _Count; i++)
            {
                char ch = _Text[i];
                if (ch < 0x80)
                    m_Stream.WriteByte((byte)ch);
                else if (ch < 0x800)
                {
                    m_Stream.WriteByte((byte)(0xC0 | (ch >> 6)));
                    m_Stream.WriteByte((byte)(0x80 | (ch & 0x3F)));
                }
                else
                {
                    m_Stream.WriteByte((byte)(0xE0 | (ch >> 12)));
                    m_Stream.WriteByte((byte)(0x80 | ((ch >> 6) & 0x3F)));
                    m_Stream.WriteByte((byte)(0x80 | (ch & 0x3F)));
                }
            }
        }

        private void WriteShort(int _Value)
        {
            WriteBytes(_Value, 2);
        }

        private void WriteBytes(long _Value, int _Count)
        {
            for (int shift = (_Count - 1) * 8; shift >= 0; shift -= 8)
                m_Stream.WriteByte((byte)(_Value >> shift));
        }

        /// <summary>
        /// Maps and lists are referenced by identity, not by their Equals.
        /// </summary>
        private class CRefComparer : IEqualityComparer<object>
        {
            public new bool Equals(object _A, object _B)
            {
                return ReferenceEquals(_A, _B);
            }

            public int GetHashCode(object _Obj)
            {
                return RuntimeHelpers.GetHashCode(_Obj);
            }
        }
    }
}
