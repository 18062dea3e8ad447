using System;

namespace tGBandObj.Mapping
{
    /// <summary>
    /// The FILE_MAP_* access rights of OpenFileMapping and MapViewOfFile, passed as the DWORD.
    /// </summary>
    [Flags]
    public enum FileMapAccess : uint
    {
        FileMapCopy = 0x0001,
        FileMapWrite = 0x0002,
        FileMapRead = 0x0004,
        FileMapAllAccess = 0x000F001F,
        FileMapExecute = 0x0020
    }
}
