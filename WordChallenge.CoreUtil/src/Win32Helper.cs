using System;
using System.Runtime.InteropServices;

namespace WordChallenge.CoreUtil
{
    /// <summary>
    /// Main interface for win32Api invoking
    /// </summary>
    public class Win32Helper
    {
        #region Variables

        /// <summary>
        /// These window style bits can be OR-ed into a style value or masked out of one to add or
        /// remove the minimize box, maximize box and system menu.
        /// </summary>
        public const Int32 WS_MINIMIZEBOX = 0x00020000;

        public const Int32 WS_MAXIMIZEBOX = 0x00010000;

        public const Int32 WS_SYSMENU = 0x00080000;

        /// <summary>
        /// The private message range starts at WM_USER. WM_USER_UPDATE_WORDLIST is 0x62B = 0x400 +
        /// 0x22B, so it falls inside that range and cannot clash with system messages.
        /// </summary>
        public const Int32 WM_USER = 0x0400;
        /// <summary>
        /// For WM_SYSCOMMAND the system uses the low four bits of wParam, so compare (wParam &amp;
        /// 0xFFF0) against SC_MOVE or SC_MAXIMIZE.
        /// </summary>
        public const Int32 WM_SYSCOMMAND = 0x112;
        public const Int32 SC_MOVE = 0xF010;
        public const Int32 SC_MAXIMIZE = 0xF030;
        /// <summary>
        /// Sending WM_NCLBUTTONDOWN with HT_CAPTION after ReleaseCapture makes the system start
        /// moving the window as if its caption were being dragged.
        /// </summary>
        public const Int32 WM_NCLBUTTONDOWN = 0xA1;
        /// <summary>
        /// A WM_NCHITTEST handler that returns HT_CAPTION instead of HT_CLIENT makes a client area
        /// act like a title bar.
        /// </summary>
        public const Int32 WM_NCHITTEST = 0x84;
        public const Int32 HT_CAPTION = 0x0002;
        public const Int32 HT_CLIENT = 0x1;
        public const int WM_CLOSE = 0x0010;
        public const int WM_USER_UPDATE_WORDLIST = 0x62B;

        /// <summary>
        /// These are nCmdShow codes for ShowWindow. Several names share a value (1, 3 and 11 each
        /// appear twice), so a switch statement cannot list both names as separate cases.
        /// </summary>
        public const int SW_HIDE = 0;
        public const int SW_SHOWNORMAL = 1;
        public const int SW_NORMAL = 1;
        public const int SW_SHOWMINIMIZED = 2;
        public const int SW_SHOWMAXIMIZED = 3;
        public const int SW_MAXIMIZE = 3;
        public const int SW_SHOWNOACTIVATE = 4;
        public const int SW_SHOW = 5;
        public const int SW_MINIMIZE = 6;
        public const int SW_SHOWMINNOACTIVE = 7;
        public const int SW_SHOWNA = 8;
        public const int SW_RESTORE = 9;
        public const int SW_SHOWDEFAULT = 10;
        public const int SW_FORCEMINIMIZE = 11;
        public const int SW_MAX = 11;

        #endregion

        #region Methods

        /// <summary>
        /// Attach the input processing mechanism of one thread to that of another thread.
        /// </summary>
        /// <param name="idAttach">A value that specifies the attached thread. </param>
        /// <param name="idAttachTo">A value that specifies the thread to be attached to. </param>
        /// <param name="fAttach">
        /// Specifies whether to attach or detach the thread.
        /// To attach the threads, use true.
        /// To detach the threads, use FALSE.
        /// </param>
        /// <returns>
        /// If the function succeeds the return value is a non-zero value.
        /// </returns>
        [DllImport("user32.dll")]
        public static extern bool AttachThreadInput(UInt32 idAttach, UInt32 idAttachTo, bool fAttach);

        /// <summary>
        ///  Retrieves the identifier of the thread that created the specified window.
        /// </summary>
        /// <param name="hWnd">The window.</param>
        /// <param name="ProcessId">The process id.</param>
        /// <returns>
        /// Returns the Thread identifier.
        /// </returns>
        [DllImport("user32.dll")]
        public static extern UInt32 GetWindowThreadProcessId(IntPtr hWnd, IntPtr ProcessId);

        /// <summary>
        /// Retrieves a handle to the foreground window (the window with which the user is currently working).
        /// </summary>
        /// <returns></returns>
        [DllImport("user32.dll")]
        public static extern IntPtr GetForegroundWindow();

        /// <summary>
        /// Retrieves the thread identifier of the calling thread.
        /// </summary>
        /// <returns></returns>
        [DllImport("kernel32.dll")]
        public static extern UInt32 GetCurrentThreadId();

        /// <summary>
        /// The system may refuse to bring a window to the foreground for a caller that is not the
        /// foreground process; the result is zero in that case.
        /// </summary>
        [DllImport("User32.dll")]
        public static extern int SetForegroundWindow(IntPtr hWnd);

        /// <summary>
        /// Releases the mouse capture held by a window of the calling thread.
        /// </summary>
        [DllImport("User32.dll")]
        public static extern bool ReleaseCapture();

        /// <summary>
        /// Blocks until the target window's procedure has handled the message.
        /// </summary>
        [DllImport("User32.dll")]
        public static extern bool SendMessage(IntPtr hwnd, int wMsg, int wParam, int lParam);

        /// <summary>
        /// Queues the message and returns at once without waiting for it to be handled.
        /// </summary>
        [DllImport("User32.dll")]
        public static extern bool PostMessage(IntPtr hwnd, int wMsg, int wParam, int lParam);

        /// <summary>
        /// The return value reports whether the window was visible before the call, not whether the
        /// call succeeded.
        /// </summary>
        [DllImport("User32.dll")]
        public static extern bool ShowWindow(IntPtr hwnd, int nCmdShow);

        /// <summary>
        /// Finds the window by class name and considering window name.
        /// </summary>
        /// <param name="lpClassName">Class name</param>
        /// <param name="lpWindowName">The Window name.</param>
        /// <returns></returns>
        [DllImport("User32.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        /// <summary>
        /// Shell execute command.
        /// </summary>
        /// <param name="hwnd"></param>
        /// <param name="lpOperation">Operation name</param>
        /// <param name="lpFile">File Path</param>
        /// <param name="lpParameters">Parameters</param>
        /// <param name="lpDirectory">Working directory</param>
        /// <param name="nShowCmd">Show command</param>
        /// <returns></returns>
        [DllImport("shell32.dll")]
        public static extern IntPtr ShellExecute(
                IntPtr hwnd,
                string lpOperation,
                string lpFile,
                string lpParameters,
                string lpDirectory,
                int nShowCmd);

        #endregion
    }
}
