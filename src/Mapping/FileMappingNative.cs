/*
 * Declares kernel32 imports for opening a named file-mapping object and reading its memory. The
 * usual order is OpenFileMapping to get a handle, then MapViewOfFile on that handle to get a base
 * address. Afterwards, UnmapViewOfFile releases that address and CloseHandle releases the handle.
 * Either opening call returns a zero IntPtr on failure. Every import sets SetLastError = true, so
 * the runtime saves the Win32 error code after each call, where Marshal.GetLastWin32Error can read
 * it.
 */
using System;
using System.Runtime.InteropServices;

namespace tGBandObj.Mapping
{
    /// <summary>
    /// Has only static imports and one constant, so it keeps no instance state.
    /// INVALID_HANDLE_VALUE is the Win32 -1 handle sentinel, which differs from the zero that the
    /// two opening calls return on failure. No CharSet is given, so lpName is marshaled as an ANSI
    /// string. MapViewOfFile splits the offset into high and low 32-bit halves, and a byte count of
    /// 0 maps from the offset to the end of the mapping.
    /// </summary>
    public class FileMappingNative
    {
        #region 常量

        /// <summary>
        /// 要映射的文件
        /// </summary>
        public const int INVALID_HANDLE_VALUE = -1;
        #endregion
        #region API函数

        /// <summary>
        /// 映像一个文件映像对象的视示到当前进程地址空间。
        /// 函数执行成功后，被映射的文件视示将驻留在调用进程的地址空间中。
        /// 之后，该进程可以根据开始映射和映射区域的字节数在地址空间中读或写文件视示 。
        /// 当映射完成，可通过调用UnmapViewOfFile函数结束文件映射。
        /// </summary>
        /// <param name="hFileMappingObject">新的文件映像对象的句柄。使用CreateFileMapping或OpenFileMapping函数返回句柄。</param>
        /// <param name="dwDesiredAccess">文件的文件视示的数据存取方式</param>
        /// <param name="dwFileOffsetHigh">一个双字型数据，指定了从文件映像的文件视示起始地址到64位文件偏移量之间的偏移量高位字节</param>
        /// <param name="dwFileOffsetLow">映射视图的文件偏移量的低位字节。该参数必须与系统内存页边界相一致：从系统的内存分配粒度整除。换句话说，dwFileOffsetLow必须是64K的倍数。</param>
        /// <param name="dwNumberOfBytesToMap">指定从文件映像映射的字节数。如果该参数值为0(零)，那么从该偏移指针指示的位置开始映射jf(整个文件长度-任何文件偏移量)</param>
        /// <returns>如果函数执行成功，返回值是映射视示的起始地址。</returns>
        [DllImport("Kernel32.dll", EntryPoint = "MapViewOfFile", SetLastError = true)]
        public static extern IntPtr MapViewOfFile(IntPtr hFileMappingObject, FileMapAccess dwDesiredAccess, UInt32 dwFileOffsetHigh, UInt32 dwFileOffsetLow, UInt32 dwNumberOfBytesToMap);
        
        /// <summary>
        /// 打开一个现存的文件映像对象。
        /// </summary>
        /// <param name="dwDesiredAccess">文件的文件视示的数据存取方式</param>
        /// <param name="bInheritHandle">如果该参数为TRUE，返回的句柄可被当前进程派生出的子进程继承；否则，这个句柄不能被继承</param>
        /// <param name="lpName">指向文件映像对象的名称字符串的指针。</param>
        /// <returns>如果函数成功，返回值是文件映像对象的打开的句柄。</returns>
        [DllImport("kernel32.dll", EntryPoint = "OpenFileMapping", SetLastError = true)]
        public static extern IntPtr OpenFileMapping(FileMapAccess dwDesiredAccess, [MarshalAs(UnmanagedType.Bool)] bool bInheritHandle, string lpName);
        
        /// <summary>
        /// 撤消文件映像在进程地址空间中的映射。
        /// 当一个进程结束时，系统会自动撤消进程已映射文件视图，因此除非存在不使用此函数就不能结束进程的情况，进程通常不必调用此函数。
        /// </summary>
        /// <param name="lpBaseAddress">一个指向被映射文件视示的起始地址的指针。</param>
        /// <returns>如果函数成功，返回值是非零；如果函数失败，返回值是零。</returns>
        [DllImport("Kernel32.dll", EntryPoint = "UnmapViewOfFile", SetLastError = true)]
        public static extern bool UnmapViewOfFile(IntPtr lpBaseAddress);

        /// <summary>
        /// 关闭一个内核对象。
        /// 其中包括文件、文件映射、进程、线程、安全和同步对象等。
        /// </summary>
        /// <param name="hHandle">一个已打开的对象句柄。</param>
        /// <returns>如果函数成功，返回值是非零；如果函数失败，返回值是零。</returns>
        [DllImport("kernel32.dll", EntryPoint = "CloseHandle", SetLastError = true)]
        public static extern bool CloseHandle(IntPtr hHandle);
        
        /// <summary>
        /// 返回调用线程最后的错误值。
        /// </summary>
        /// <returns>返回调用线程最后的错误值。</returns>
        [DllImport("kernel32.dll", EntryPoint = "GetLastError", SetLastError = true)]
        public static extern uint GetLastError();
        #endregion
    }

}
