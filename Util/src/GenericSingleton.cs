/*
 * Gives each type T one lazily created shared instance and persists it as XML. UniqueInstance
 * builds the object through T's parameterless constructor, public or not, and then calls OnInit.
 * Save and Load wrap the Begin, Sequential and EndSaveOrLoad steps, catching and logging every
 * exception. A successful Load replaces the shared instance with the deserialized object. The
 * steps are protected, so subclasses can also chain them around a stream they manage themselves.
 */
using System.IO;
using System.Reflection;
using System;
using System.Xml.Serialization;

namespace Util
{
    public abstract class GenericSingleton<T> where T : class
    {
        protected GenericSingleton() { }

        protected static FileStream BeginSave(string _FileFullPath)
        {
            return new FileStream(_FileFullPath, FileMode.Create, FileAccess.Write);
        }

        protected static void SequentialSave(FileStream fStrm)
        {
            // Uses the runtime type of the instance, which may be a subclass of T. Reading
            // UniqueInstance also creates the instance if none exists yet.
            XmlSerializer _Serializer = new XmlSerializer(UniqueInstance.GetType());
            _Serializer.Serialize(fStrm, GenericSingleton<T>.UniqueInstance);
        }
        
        protected static void Save(string _FileFullPath)
        {
            FileStream _FileStrm = null;
            try
            {
                // Creates any missing parent folders first, so the FileMode.Create below does not
                // fail on a fresh install.
                Directory.CreateDirectory(Path.GetDirectoryName(_FileFullPath));
                _FileStrm = BeginSave(_FileFullPath);
                SequentialSave(_FileStrm);
                Log.SrvrLog("File: {0} saved", _FileFullPath);
            }
            catch (Exception _exc)
            {
                Log.SrvrLog(true, "!*Could not save file: {0}, details: {1}", _FileFullPath, _exc.ToString());
            }
            // Runs on both success and failure, because the catch above swallows the exception.
            EndSaveOrLoad(_FileStrm);
        }

        protected static FileStream BeginLoad(string _FileFullPath)
        {
            if ( !File.Exists(_FileFullPath) )
            {
                Log.SrvrLog(true, "File: {0} does not exists, can't load file.", _FileFullPath);
                // Load passes this null on to SequentialLoad. The shared instance is replaced only
                // if deserialization completes.
                return null;
            }
            return new FileStream(_FileFullPath, FileMode.Open, FileAccess.Read);
        }

        protected static void SequentialLoad(FileStream fStrm)
        {
            XmlSerializer _Serializer = new XmlSerializer(UniqueInstance.GetType());
            // The `as T` cast yields null when the XML holds an unrelated type. That clears the
            // slot, and the next UniqueInstance read builds a fresh object.
            GenericSingleton<T>.UniqueInstance = _Serializer.Deserialize(fStrm) as T;
        }

        protected static void EndSaveOrLoad(Stream strm)
        {
            if (strm != null)
            {
                strm.Close();
            }
        }

        protected static void Load(string _FileFullPath)
        {
            FileStream _FileStrm = null;
            try
            {
                Log.SrvrLog("Loading File: {0}", _FileFullPath);
                _FileStrm = BeginLoad(_FileFullPath);
                SequentialLoad(_FileStrm);
            }
            catch (Exception _exc)
            {
                Log.SrvrLog(true, "!*Could not load file: {0}, details: {1}", _FileFullPath, _exc.ToString());
            }
            EndSaveOrLoad(_FileStrm);
        }

        protected static T UniqueInstance
        {
            get
            {
                if (GenericSingleton<T>.m_UniqueInstance == null)
                {
                    Type _ObjType = typeof(T);
                    // Looks up a parameterless constructor declared on T, whether public or not,
                    // so a subclass can keep its constructor private and still be created here.
                    ConstructorInfo _CtorInfo = _ObjType.GetConstructor(
                        BindingFlags.DeclaredOnly | BindingFlags.NonPublic | BindingFlags.Public 
                        | BindingFlags.CreateInstance | BindingFlags.Instance | BindingFlags.IgnoreCase
                        | BindingFlags.OptionalParamBinding, null, new Type[0], null);
                    object _CreatedInstance = _CtorInfo.Invoke(new object[] {});
                    GenericSingleton<T>.m_UniqueInstance = _CreatedInstance as T;
                    // OnInit runs only when T itself derives from GenericSingleton<T>. Because it
                    // runs after the slot is filled, OnInit can read UniqueInstance without
                    // triggering a second creation.
                    GenericSingleton<T> _ClassInstance = _CreatedInstance as GenericSingleton<T>;
                    if(_ClassInstance != null)
                    {
                        _ClassInstance.OnInit();
                    }
                }
                return GenericSingleton<T>.m_UniqueInstance;
            }

            set
            {
                GenericSingleton<T>.m_UniqueInstance = value;
            }
        }
             
        /// <summary>
        /// Static in a generic class, so each closed type T has its own separate slot.
        /// </summary>
        protected static T m_UniqueInstance = null;

        protected virtual void OnInit()
        {}
    }
}
