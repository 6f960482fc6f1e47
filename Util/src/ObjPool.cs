/*
 * Two growable pools hand out reusable objects and create new ones through a creator interface
 * only when none is free. ObjPool keeps the free flag on each BaseObj and clears an object when it
 * is reused. StatesObjPool keeps its flags in a parallel list of bools and returns reused objects
 * as they are. Neither pool ever removes an object; freeing only sets flags.
 */
using System.Collections;

namespace Util
{
    public sealed class ObjPool : System.Collections.ArrayList
    {
        IObjCreator m_IObjCreator = null;
        public ObjPool(int _PoolSize, IObjCreator _IObjCreator):base(_PoolSize)
        {
            m_IObjCreator = _IObjCreator;
            // The base constructor only reserves capacity, so the list is still empty and this
            // marks nothing. The pool fills on demand in GetNew.
            FreeAll();
        }

        public BaseObj GetNew()
        {  
            BaseObj _RetObj = null;
            lock (this)
            {
                foreach (BaseObj _CurrObj in this)
                {
                    if (_CurrObj.Free)
                    {
                        _CurrObj.Free = false;
                        // Clear runs only on reuse, so callers always get a reset object. Newly
                        // created objects come straight from the creator.
                        _CurrObj.Clear();
                        _RetObj = _CurrObj;
                        break;
                    }
                }
                if (_RetObj == null)
                {
                    // When every entry is in use the pool grows by one. For example, a pool of 3
                    // busy objects ends up holding 4.
                    _RetObj = m_IObjCreator.CreateNew();
                    this.Add(_RetObj);
                }
            }
            return _RetObj;
        }

        public void Free(BaseObj _BaseObj2Free)
        {
            // Only the flag changes. The object stays in the pool, and a later GetNew may hand it
            // out again after calling Clear.
            _BaseObj2Free.Free = true;
        }

        public void FreeAll()
        {
            lock (this)
            {
                foreach (BaseObj _CurrObj in this)
                {
                    _CurrObj.Free = true;
                }
            }
        }

    }
    // object pool for classes created through the IObjCreatorEx interface.
    // this version works entirely upon objects, not BaseObjs 
    public sealed class StatesObjPool : System.Collections.ArrayList
    {
        IObjCreatorEx m_IObjCreator = null;
        /// <summary>
        /// Index i holds the free flag for this[i]. GetNew adds to both lists together, which keeps
        /// them aligned.
        /// </summary>
        System.Collections.Generic.List<bool> m_FreeState = null;

        public StatesObjPool(int _PoolSize, IObjCreatorEx _IObjCreator)
            : base(_PoolSize)
        {
            m_IObjCreator = _IObjCreator;
            m_FreeState = new System.Collections.Generic.List<bool>(_PoolSize);
            FreeAll();
        }

        public object GetNew()
        {
            object _RetObj = null;
            for (int i = 0; i < m_FreeState.Count; i++)
            {
                if (m_FreeState[i])
                {
                    // A reused object is returned without any reset.
                    _RetObj = this[i];
                    m_FreeState[i] = false;
                    break;
                }
            }
            if (_RetObj == null)
            {
                _RetObj = m_IObjCreator.CreateNew();
                this.Add(_RetObj);
                m_FreeState.Add(false);
            }
            return _RetObj;
        }

        public void FreeAll()
        {
            for (int i = 0; i < m_FreeState.Count; i++)
            {
                m_FreeState[i] = true;
            }
        }
    }
}
