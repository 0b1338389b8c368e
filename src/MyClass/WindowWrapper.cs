using System;

namespace MyClass
{
    /// <summary>
    /// Lets a WinForms window take a native window handle as its owner.
    /// </summary>
    public class WindowWrapper : System.Windows.Forms.IWin32Window
    {
        public WindowWrapper(IntPtr handle)
        {
            Handle = handle;
        }

        public IntPtr Handle { get; private set; }
    }
}
