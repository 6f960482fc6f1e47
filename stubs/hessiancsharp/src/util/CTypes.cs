// Stand-in for the hessiancsharp library (not the product's code): type names and fields as Hessian carries them.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace hessiancsharp.util
{
    /// <summary>
    /// An object travels as a map typed with its class's full name, one entry per instance field.
    /// </summary>
    public static class CTypes
    {
        private static readonly Dictionary<string, Type> m_TypesByName = new Dictionary<string, Type>();
        private static readonly Dictionary<Type, FieldInfo[]> m_Fields = new Dictionary<Type, FieldInfo[]>();

        public static string NameOf(Type _Type)
        {
            return _Type.FullName;
        }

        /// <summary>
        /// Finds a type by its full name in the loaded assemblies ("[X" is an array of X); null if none holds it.
        /// </summary>
        public static Type Find(string _Name)
        {
            if (string.IsNullOrEmpty(_Name))
                return null;
            lock (m_TypesByName)
            {
                Type found;
                if (m_TypesByName.TryGetValue(_Name, out found))
                    return found;
                if (_Name.StartsWith("["))
                {
                    Type element = Find(_Name.Substring(1));
                    found = (element == null) ? null : element.MakeArrayType();
                }
                else
                {
                    found = Type.GetType(_Name);
                    foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
                    {
                        if (found != null)
                            break;
                        found = asm.GetType(_Name);
                    }
                }
                if (found != null)
                    m_TypesByName[_Name] = found;
                return found;
            }
        }

        /// <summary>
        /// The instance fields that travel, the class's own first and then its bases'; a name already taken is skipped.
        /// </summary>
        public static FieldInfo[] FieldsOf(Type _Type)
        {
            lock (m_Fields)
            {
                FieldInfo[] fields;
                if (m_Fields.TryGetValue(_Type, out fields))
                    return fields;
                List<FieldInfo> list = new List<FieldInfo>();
                List<string> names = new List<string>();
                for (Type t = _Type; t != null && t != typeof(object); t = t.BaseType)
                {
                    foreach (FieldInfo fi in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (fi.IsNotSerialized || names.Contains(fi.Name) || typeof(Delegate).IsAssignableFrom(fi.FieldType)
                            || fi.FieldType.IsPointer || fi.FieldType == typeof(IntPtr))
                            continue;
                        names.Add(fi.Name);
                        list.Add(fi);
                    }
                }
                fields = list.ToArray();
                m_Fields[_Type] = fields;
                return fields;
            }
        }

        public static FieldInfo FieldOf(Type _Type, string _Name)
        {
            foreach (FieldInfo fi in FieldsOf(_Type))
            {
                if (fi.Name == _Name)
                    return fi;
            }
            return null;
        }
    }
}
