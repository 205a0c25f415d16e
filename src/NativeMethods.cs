/*
 * Declares the user32 calls that read and write a window's style word, plus the style index and
 * maximize-box bit to mask in it.
 */
using System.Runtime.InteropServices;

namespace FilenameChecker
{
    internal static class NativeMethods
    {
        public const int GWL_STYLE = -16;
        public const int WS_MAXIMIZEBOX = 0x00010000;

        [DllImport("user32.dll")]
        public static extern int GetWindowLong(nint hWnd, int nIndex);

        [DllImport("user32.dll")]
        public static extern int SetWindowLong(nint hWnd, int nIndex, int dwNewLong);
    }
}
