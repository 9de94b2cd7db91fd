/*
 * Declares the Win32 SetForegroundWindow import, which brings the window with the given handle to
 * the front.
 */
using System;
using System.Runtime.InteropServices;


namespace CadFilesExplorer.Options
{
    class NativeMethods                   // Win32 API call 
    {
        [DllImport("USER32.DLL")]
        internal static extern bool SetForegroundWindow(IntPtr Hwnd);
    }
}
