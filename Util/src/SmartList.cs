/*
 * Keeps an ordered list of BaseObj entries, guarded by its own lock, whose objects come from a
 * private ObjPool so that removed entries are recycled. Entries are looked up by byte array or by
 * ssid. They can also be swept: MarkInvalid clears Valid on all entries, entries still present
 * call BaseObj.Update, and RemoveInvalid drops whatever is still invalid. Save writes a version
 * string, a count and then each entry. Load accepts only that version and reads each entry into a
 * new pooled object appended to the list.
 */
using System.Collections;
using System;
using System.IO;

namespace Util
{
    public sealed class SmartList : System.Collections.ArrayList
    {
        private const int InvalidPos= -1;
        /// <summary>
        /// Sentinel passed to the private GetNew meaning "append"; any other value is an insert
        /// index.
        /// </summary>
        private const int AddOp = -1;
        private const string CURR_VER_STR = "Ver 1.2";
        
        private ObjPool m_ObjPool = null;
        /// <summary>
        /// Scratch list that RemoveInvalid uses to collect entries first, because an ArrayList
        /// cannot be changed while a foreach runs over it.
        /// </summary>
        private System.Collections.ArrayList m_InvalidList = null;

       
        public SmartList(int _Capacity, IObjCreator _IObjCreator):base(_Capacity)
        {
            m_ObjPool = new ObjPool(_Capacity, _IObjCreator);
            m_InvalidList = new ArrayList(_Capacity);
        }

        public override object Clone()
        {
            lock (this)
            {
                return base.Clone();
            }
        }

        public new void Clear()
        {
            lock (this)
            {
                base.Clear();
                // Every pooled object is marked free, so later GetNew calls reuse them instead of
                // creating new ones.
                m_ObjPool.FreeAll();
            }
        }

        public void Remove(BaseObj _BaseObj)
        {
            lock (this)
            {
                m_ObjPool.Free(_BaseObj);
                // The object stays in the pool, marked free, and may come back from a later
                // GetNew.
                base.Remove(_BaseObj);
            }
        }

        public BaseObj GetNew()
        {
            return GetNew(AddOp);
        }

        public BaseObj InsertNew(int _InsertAt)
        {
            return GetNew(_InsertAt);
        }

        public BaseObj Find(byte[] _CompArr)
        {
            BaseObj _RetObj = null;
            lock (this)
            {
                foreach (BaseObj _tCurrEntry in this)
                {
                    if (_tCurrEntry.Equals(_CompArr))
                    {
                        _RetObj = _tCurrEntry;
                        break;
                    }
                }
            }    
            return _RetObj;
        }

        public BaseObj FindBySsid(string ssid)
        {
            BaseObj _RetObj = null;
            lock (this)
            {
                foreach (BaseObj _tCurrEntry in this)
                {
                    if (_tCurrEntry.EqualsBySsid(ssid))
                    {
                        _RetObj = _tCurrEntry;
                        break;
                    }
                }
            }
            return _RetObj;
        }

        public int FindPos(byte[] _CompArr)
        {
            // Stays -1 when no entry matches.
            int _RetPos = InvalidPos;
            lock (this)
            {
                for (int i=0; i<base.Count; i++)
                {
                    BaseObj _tCurrEntry = base[i] as BaseObj;
                    if (_tCurrEntry.Equals(_CompArr))
                    {
                        _RetPos = i;
                        break;
                    }
                }
            }
            return _RetPos;
        }

        public int FindPosBySsid(string ssid)
        {
            int _RetPos = InvalidPos;
            lock (this)
            {
                for (int i = 0; i < base.Count; i++)
                {
                    BaseObj _tCurrEntry = base[i] as BaseObj;
                    if (_tCurrEntry.EqualsBySsid(ssid))
                    {
                        _RetPos = i;
                        break;
                    }
                }
            }
            return _RetPos;
        }

        private BaseObj GetNew(int _InsertAt)
        {
            // The object is taken from the pool under the pool's own lock, which is released
            // before this list's lock is taken.
            BaseObj _RetObj = m_ObjPool.GetNew(); 
            lock(this) 
            {
                if (_InsertAt == AddOp)
                {
                    this.Add(_RetObj);
                }
                else
                {
                    // _InsertAt must lie between 0 and Count, as ArrayList.Insert requires.
                    this.Insert(_InsertAt, _RetObj);
                }
            }      
            return _RetObj;
        }

        public void MarkInvalid()
        {
            lock (this)
            {
                foreach (BaseObj _tCurrEntry in this)
                {
                    _tCurrEntry.Valid = false;
                }
            }
        }

        public void RemoveInvalid()
        {
            lock (this)
            {
                foreach (BaseObj _tCurrEntry in this)
                {
                    if (_tCurrEntry.Valid == false)
                    {
                        m_InvalidList.Add(_tCurrEntry);
                    }
                }
                foreach (BaseObj _tRemoveBase in m_InvalidList)
                {
                    // Remove takes this lock again, which Monitor allows because it is reentrant.
                    // Remove already frees the object, so the next line only sets the same flag a
                    // second time.
                    Remove(_tRemoveBase);
                    m_ObjPool.Free(_tRemoveBase);
                }
                // Emptied so the next sweep starts with nothing collected.
                m_InvalidList.Clear();
            }
        }
        
        public void Save(BinaryWriter writer, bool withoutSecretData)
        {
            // The version string comes first so Load can reject another layout before reading any
            // count.
            writer.Write(CURR_VER_STR);
            writer.Write(Count);
            foreach (BaseObj _CurrObj in this)
            {
                _CurrObj.Save(writer, withoutSecretData);
            }
        }
        
        public void Load(BinaryReader reader)
        {
            string _VerStr = reader.ReadString();
            if (_VerStr != CURR_VER_STR)
            {
                // On a mismatch the reader is left just past the version string, and the list is
                // unchanged.
                Log.EngineLog("Got wrong version to load: {0}, should be: {1}, not loading file.",
                    _VerStr, CURR_VER_STR);
                return;
            }
            int _Count = reader.ReadInt32();
            for (int i=0; i<_Count; i++)
            {
                // Entries are appended to what the list already holds, because Load does not clear
                // it first. For example, loading 3 entries into a list of 2 gives 5.
                BaseObj _NewObj = GetNew();
                _NewObj.Load(reader);
            }
        }
    }
}
