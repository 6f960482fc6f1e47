/*
 * Sequential-layout interop struct pairing an adapter index with a name inlined as 128 characters.
 */
using System;
using System.Runtime.InteropServices;

namespace Util
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    public struct IP_ADAPTER_INDEX_MAP  
    {
        public int Index;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string Name;
    }	
}	
