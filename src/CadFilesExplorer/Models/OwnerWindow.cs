/*
 * Wraps a native window handle so it can serve as an IWin32Window owner.
 */
using System;
using System.Windows.Interop;
using System.Diagnostics;

namespace CadFilesExplorer.Models
{
    internal class OwnerWindow : IWin32Window
    {
        private IntPtr handle;

        public OwnerWindow(IntPtr h)
        {
            // Only debug builds check this, so release builds accept a zero handle.
            Debug.Assert(h != IntPtr.Zero, Lookup.Strings.BH());
            handle = h;
        }

        public IntPtr Handle
        {
            get
            {
                return handle;
            }
        }
    }
}
