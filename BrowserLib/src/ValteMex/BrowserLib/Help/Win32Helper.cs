/*
 * Wraps Win32 calls to find a running process by executable name and to bring a window to the
 * front. GetProcessIdByExeName walks a Toolhelp process snapshot and returns the first entry with
 * a matching name; FindAndActivate turns that entry into the process's main window handle. Each
 * activating method restores a minimized window with ShowWindow before calling SetForegroundWindow
 * on it.
 */
using System;
using System.Runtime.InteropServices;
using System.Diagnostics;

namespace ValteMex.BrowserLib
{
    static class Win32Helper
    {
        #region Definations
        /// <summary>
        /// Snapshot flag that asks CreateToolhelp32Snapshot for the list of processes.
        /// </summary>
        private const UInt32 TH32CS_SNAPPROCESS = 2;
        /// <summary>
        /// ShowWindow command that restores a minimized window to its normal size and position.
        /// </summary>
        private const int SW_RESTORE = 9;

        [DllImport("kernel32.dll")]
        static extern Int32 Process32First(IntPtr hSnapshot, ref PROCESSENTRY32 lppe);
        [DllImport("kernel32.dll")]
        static extern Int32 Process32Next(IntPtr hSnapshot, ref PROCESSENTRY32 lppe);
        [DllImport("kernel32.dll", SetLastError = true)]
        static extern IntPtr CreateToolhelp32Snapshot(UInt32 dwFlags, UInt32 th32ProcessID);
        [DllImport("kernel32.dll", SetLastError = true)]
        static extern bool CloseHandle(IntPtr hSnapshot);
        [DllImport("User32.dll")]
        static extern bool SetForegroundWindow(IntPtr hWnd);
        [DllImport("User32.dll")]
        static extern bool IsIconic(IntPtr hWnd);
        [DllImport("User32.dll")]
        static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

        #region PROCESSENTRY32 Struct
        /// <summary>
        /// Mirrors the native PROCESSENTRY32 layout, so field order and types must stay as they are
        /// for the calls to fill it correctly; szExeFile is marshalled as an inline string of up to
        /// 260 characters.
        /// </summary>
        public struct PROCESSENTRY32
        {
            public UInt32 dwSize;
            public UInt32 cntUsage;
            public UInt32 th32ProcessID;
            public IntPtr th32DefaultHeapID;
            public UInt32 th32ModuleID;
            public UInt32 cntThreads;
            public UInt32 th32ParentProcessID;
            public Int32 pcPriClassBase;
            public UInt32 dwFlags;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string szExeFile;
        };
        #endregion

        #endregion

        /// <summary>
        /// Returns the first snapshot entry whose exe name matches case-insensitively, or null when
        /// none does; the struct's dwSize must be set before Process32First or the call fails.
        /// </summary>
        public static PROCESSENTRY32? GetProcessIdByExeName(string applicationName)
        {
            IntPtr hHandle = IntPtr.Zero;
            try
            {
                hHandle = CreateToolhelp32Snapshot(TH32CS_SNAPPROCESS, 0);
                PROCESSENTRY32 procEntry = new PROCESSENTRY32();
                procEntry.dwSize = (UInt32)Marshal.SizeOf(typeof(PROCESSENTRY32));
                // A zero return means the first entry could not be read, which is turned into an
                // exception.
                if (Process32First(hHandle, ref procEntry) == 0)
                    throw new ApplicationException("Cannot find first process.");
                do
                {
                    if (string.Compare(procEntry.szExeFile, applicationName, true) == 0)
                        return procEntry;
                } while (Process32Next(hHandle, ref procEntry) != 0);
            }
            finally
            {
                // Runs on every exit, including the early return of a match, so the snapshot
                // handle is always released.
                CloseHandle(hHandle);
                hHandle = IntPtr.Zero;
            }
            return null;
        }

        /// <summary>
        /// GetProcessById throws if the process has exited since the snapshot; a zero main window
        /// handle is still passed on.
        /// </summary>
        public static bool FindAndActivate(string applicationName)
        {
            PROCESSENTRY32? procEntry = GetProcessIdByExeName(applicationName);
            if(procEntry.HasValue)
            {
                IntPtr windowHandle = Process.GetProcessById((int)procEntry.Value.th32ProcessID).MainWindowHandle;
                ShowWindow(windowHandle, SW_RESTORE);
                SetForegroundWindow(windowHandle);
                return true;
            }
            return false;
        }
        [DllImport("user32.dll")]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        /// <summary>
        /// Looks up a top-level window by class name and title, where a null argument matches any
        /// value, and activates it if found.
        /// </summary>
        public static bool FindAndActivateWindows(string className, string windowsName)
        {
            IntPtr hWnd = FindWindow(className, windowsName);
            if (hWnd == IntPtr.Zero)
                return false;

            ShowWindow(hWnd, SW_RESTORE);
            SetForegroundWindow(hWnd);
            return true;
        }

        /// <summary>
        /// Returns false for a zero handle without calling Win32; otherwise returns true whether or
        /// not the window actually came to the front.
        /// </summary>
        public static bool ActivateWindow(IntPtr hWnd)
        {
            if (hWnd == IntPtr.Zero)
                return false;
            ShowWindow(hWnd, SW_RESTORE);
            SetForegroundWindow(hWnd);
            return true;
        }

    }
}
