using System.Runtime.InteropServices;

namespace ConfigurationManager
{
    // One device of an old SMV2 database as DBMigrateLib.dll's LoadDeviceList hands it out (620 bytes).
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct DEVICE_INFO
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)] public string strVendor;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)] public string strModelType;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)] public string strModelName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)] public string strName;
        public int nIPType;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)] public byte[] btMac;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)] public string strAddress;
        public ushort nPort;
        public ushort nHttpPort;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)] public string strUserID;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)] public string strPassword;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 28)] public string strDdnsID;
    }
}
