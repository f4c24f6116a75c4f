/*
 * Describes one device record as marshalled from native code, in sequential order with ANSI text,
 * so the field order, types and fixed sizes must match the native struct exactly.
 */
using System.Runtime.InteropServices;

namespace CommonLib
{
    /// <summary>
    /// A device read from a legacy recorder's DB by the native DBMigrateLib, in its native layout.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct DEVICE_INFO
    {
        /// <summary>
        /// ByValTStr with SizeConst 64 gives each text field a fixed 64-character buffer that
        /// includes the terminating null, so at most 63 characters survive.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)] public string strVendor;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)] public string strModelType;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)] public string strModelName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)] public string strName;
        public int nIPType;
        /// <summary>
        /// The MAC is always exactly 6 bytes inline.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)] public byte[] btMac;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)] public string strAddress;
        public ushort nPort;
        public ushort nHttpPort;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)] public string strUserID;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)] public string strPassword;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)] public string strDdnsID;
    }
}
