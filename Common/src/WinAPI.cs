using System;
using System.Runtime.InteropServices;

namespace Common
{
    /// <summary>
    /// P/Invoke wrappers from user32 and kernel32 for showing, hiding and focusing windows.
    /// </summary>
    public static class WinAPI
    {
        /// <summary>
        /// Retrieves a handle to the foreground window.
        /// </summary>
        /// <returns>The function returns an int value that represents the handle of the foreground window.</returns>
        [DllImport("user32.dll")]
        public static extern int GetForegroundWindow();
        
        /// <summary>
        /// The FindWindow function retrieves a handle to the top-level window whose class name and window name match the specified strings. This function does not search child windows. This function does not perform a case-sensitive search.
        /// </summary>
        /// <param name="lpClassName">pointer to a null-terminated string that specifies the class name or a class atom created by a previous call to the RegisterClass or RegisterClassEx function. The atom must be in the low-order word of lpClassName; the high-order word must be zero. If lpClassName points to a string, it specifies the window class name. The class name can be any name registered with RegisterClass or RegisterClassEx, or any of the predefined control-class names, or it can be MAKEINTATOM(0x8000). In this latter case, 0x8000 is the atom for a menu class. For more information, see the Remarks section of this topic.</param>
        /// <param name="lpWindowName">pointer to a null-terminated string that specifies the window name (the window's title). If this parameter is NULL, all window names match.</param>
        /// <returns>If the function succeeds, the return value is a handle to the window that has the specified class name and window name.</returns>
        [DllImport("user32.dll")]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        /// <summary>
        /// Sets the specified window's show state.
        /// </summary>
        /// <param name="hWnd">handle to the window.</param>
        /// <param name="nCmdShow">controls how the window is to be shown. This parameter is ignored the first time an application calls ShowWindow, if the program that launched the application provides a STARTUPINFO structure. Otherwise, the first time ShowWindow is called, the value should be the value obtained by the WinMain function in its nCmdShow parameter. In subsequent calls, this parameter can be one of the following values.</param>
        /// <returns>If the window was previously visible, the return value is nonzero. If the window was previously hidden, the return value is zero.</returns>
        [DllImport("user32.dll")]
        public static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

        /// <summary>
        /// Brings the thread that created the specified window into the foreground and activates the window. Keyboard input is directed to the window, and various visual cues are changed for the user. The system assigns a slightly higher priority to the thread that created the foreground window than it does to other threads.
        /// </summary>
        /// <param name="hWnd">handle to the window that should be activated and brought to the foreground.</param>
        /// <returns>If the window was brought to the foreground, the return value is true.</returns>
        [DllImport("user32.dll")]
        public static extern bool SetForegroundWindow(IntPtr hWnd);
        /// <summary>
        /// Retrieves the window handle used by the console associated with the calling process.
        /// </summary>
        /// <returns>Return Value: Type: HWND Pointer to the window handle associated with the console, or NULL if there is no such associated console.</returns>
        [DllImport("kernel32.dll")]
        static extern IntPtr GetConsoleWindow();

        /// <summary>
        /// Gets the handle of the window associated with the console on the calling process, and hides it.
        /// </summary>
        public static void HideConsole()
        {
            // With no console attached, GetConsoleWindow returns IntPtr.Zero. ShowWindow is then
            // called with a null handle; its result is ignored.
            var handle = GetConsoleWindow();
            ShowWindow(handle, SW_HIDE);
        }

        /// <summary>
        /// Brings a window to the foreground.
        /// </summary>
        /// <param name="windowHandle"></param>
        public static void ShowToFront(IntPtr windowHandle)
        {
            // The window is restored first. SetForegroundWindow alone does not un-minimise it, and
            // Windows may refuse to change the foreground, in which case the window only flashes.
            ShowWindow(windowHandle, SW_NORMAL);
            SetForegroundWindow(windowHandle);
        }

        #region Constants
        /// <summary>
        /// Hides the window and activates another window.
        /// </summary>
        private const int SW_HIDE = 0;    
        /// <summary>
        /// Activates the window and displays it in its current size and position.
        /// </summary>
        private const int SW_SHOW = 5;
        /// <summary>
        /// Activates and displays a window. If the window is minimized or maximized, the system restores it to its original size and position. An application should specify this flag when restoring a minimized window.
        /// </summary>
        private const int SW_RESTORE = 9;
        /// <summary>
        /// Activates and displays the window. If the window is minimized or maximized, the system restores it to its original size and position. An application should specify this flag when displaying the window for the first time.
        /// </summary>
        private const int SW_NORMAL = 1;
        #endregion
    }
}
