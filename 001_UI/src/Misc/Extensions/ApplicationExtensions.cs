/*
 * Minimize passes the active window's handle and a fixed show command to the user32 ShowWindow
 * function, so it works only where user32.dll can be loaded.
 */
using System.Runtime.InteropServices;
using UnityEngine;

namespace Misc.Extensions
{
    public class ApplicationExtensions : Application
    {
        [DllImport("user32.dll")]
        private static extern bool ShowWindow(System.IntPtr hwnd, int mCmdShow);

        [DllImport("user32.dll")]
        private static extern System.IntPtr GetActiveWindow();

        public static void Minimize()
        {
            ShowWindow(GetActiveWindow(), 2);
        }

        
    }
}
