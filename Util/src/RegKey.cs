/*
 * Wraps one registry key with typed reads and writes. The parameterless constructor creates or
 * opens Software\TelteRex under the current user; the other constructors open a path under HKLM or
 * under a given hive. Each member checks Verify first, so when the key failed to open, writes do
 * nothing and reads return their defaults. The Set methods log failures instead of throwing. In
 * EulaForm, each instance is created, used and closed within one method.
 */
using System;
using Microsoft.Win32;

namespace Util
{
    public sealed class RegKey
    {
        private Microsoft.Win32.RegistryKey m_Regkey = null;
        public RegKey()
        {
            m_Regkey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("Software\\TelteRex");
        }
        public RegKey(string _KeyPath, bool writeAble)
        {
            // OpenSubKey returns null when the key does not exist, and Verify then reports false.
            m_Regkey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(_KeyPath, writeAble);
        }
        public RegKey(RegistryKey hive, string _KeyPath, bool writeAble)
        {
            // When writeAble is true, CreateSubKey is used, which makes the key if it is missing;
            // otherwise the key is opened read-only. Any failure is logged and leaves m_Regkey
            // null.
            try
            {
                if (writeAble)
                {
                    m_Regkey = hive.CreateSubKey(_KeyPath);
                }
                else
                {
                    m_Regkey = hive.OpenSubKey(_KeyPath);
                }
            }
            catch (Exception exc)
            {
                Log.EngineLog("!*Couldnt create key:{0}.err:{1}", _KeyPath, exc.Message);
            }
        }
        public void Close()
        {
            if (Verify())
            {
                m_Regkey.Close();
            }   
        }

        public void Set(string _ValueStr, bool _Val)
        {
            if (Verify())
            {
                try
                {
                    // A bool is stored as a DWORD of 1 or 0, the form GetBool expects to read
                    // back.
                    m_Regkey.SetValue(_ValueStr, _Val, RegistryValueKind.DWord);
                    // Flush writes the change to storage now rather than waiting until Close.
                    m_Regkey.Flush();
                }
                catch (Exception _Exc)
                {
                    Log.EngineLog(true, "!*Can't set RegKey: {0}\\{1}, Err: {2}", m_Regkey.Name, _ValueStr, _Exc.Message);
                }
            }
        }

        public void Set(string _ValueStr, string _Val)
        {
            if (Verify())
            {
                try
                {
                    m_Regkey.SetValue(_ValueStr, _Val, RegistryValueKind.String);
                    m_Regkey.Flush();
                }
                catch (Exception _Exc)
                {
                    Log.EngineLog(true, "!*Can't set RegKey: {0}\\{1}, Err: {2}", m_Regkey.Name, _ValueStr, _Exc.Message);
                }
            }
            
        }

        public void Set(string _ValueStr, int _Val)
        {
            if (Verify())
            {
                try
                {
                    m_Regkey.SetValue(_ValueStr, _Val, RegistryValueKind.DWord);
                    m_Regkey.Flush();
                }
                catch (Exception _Exc)
                {
                    Log.EngineLog(true, "!*Can't set RegKey: {0}\\{1}, Err: {2}", m_Regkey.Name, _ValueStr, _Exc.Message);
                }
            }
        }

        public bool GetBool(string _ValueStr, bool _DefVal)
        {
            bool _Ret = _DefVal;
            if (Verify())
            {
                int _DValue = 0;
                if (_DefVal)
                {
                    _DValue = 1;
                }
                // The default is passed as 0 or 1, so a missing value follows the same rule of
                // equalling 1. Any other stored number, such as 2, reads as false.
                _Ret = ((int)m_Regkey.GetValue(_ValueStr, _DValue) == 1);
            }
            return _Ret;
        }
        
        public string GetStr(string _ValueStr)
        {
            return GetStr(_ValueStr, string.Empty);
        }

        public string GetStr(string _ValueStr, string _DefVal)
        {
            string _Ret = _DefVal;
            if (Verify())
            {
                // Makes up to three attempts. The first read that does not throw is returned, _DefVal
                // for a missing value; _DefVal is also returned after three failures.
                for (int i = 0; i < 3 && _Ret == _DefVal; i++)
                {
                    try
                    {
                        return (string)m_Regkey.GetValue(_ValueStr, _DefVal);
                    }
                    catch
                    {
                    }
                }
                _Ret = _DefVal;
            }
            return _Ret;
        }

        public int GetInt(string _ValueStr, int _DefVal)
        {
            int _Ret = _DefVal;
            if (Verify())
            {
                // The cast expects a DWORD value. Any other kind throws here, because this read
                // has no try block.
                _Ret = (int)m_Regkey.GetValue(_ValueStr, _DefVal);
            }
            return _Ret;
        }

        public void DeleteValue(string valName)
        {
            if (Verify())
            {
                // Passing false makes a missing value a silent no-op instead of an exception.
                m_Regkey.DeleteValue(valName, false);
            }
        }

        public bool Verify()
        {
            // False means the constructor could not open or create the key.
            return (m_Regkey != null);
        }
    }
}
