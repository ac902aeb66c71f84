/*
 * In Awake, uses Win32 and DWM calls on the active window to replace its style with a popup style,
 * extend the frame over the whole client area, and set it topmost without moving or resizing it.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;

public class TransparentWindow : MonoBehaviour
{
    const uint SWP_NOSIZE = 0x0001;
    const uint SWP_NOMOVE = 0x0002;

    [DllImport("User32.dll")]
    static extern IntPtr GetActiveWindow();

    [DllImport("User32.dll")]
    static extern int SetWindowLong(IntPtr hWnd, int nIndex, uint dwNewLong);

    [DllImport("User32.dll")]
    static extern int SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int X, int Y, int cx, int cy, uint uFlags);

    [DllImport("Dwmapi.dll")]
    static extern uint DwmExtendFrameIntoClientArea(IntPtr hWnd, ref MARGINS pMarInset);

    void Awake()
    {
        var hwnd = GetActiveWindow();
        // Index -16 is GWL_STYLE; the value replaces the whole style with WS_POPUP, which removes
        // the border and title bar.
        SetWindowLong(hwnd, -16, 0x80000000);
        // -1 is HWND_TOPMOST, so SetWindowPos keeps the window above non-topmost windows.
        var HWND_TOPMOST = new IntPtr(-1);
        // A -1 margin tells DWM to extend the frame over the entire client area.
        MARGINS margins = new MARGINS() { cxLeftWidth = -1 };
        DwmExtendFrameIntoClientArea(hwnd, ref margins);
        SetWindowPos(hwnd, HWND_TOPMOST, 0, 0, 0, 0, SWP_NOMOVE | SWP_NOSIZE);
    }

    /// <summary>
    /// The layout must match the Win32 MARGINS structure: four ints in left, right, top, bottom
    /// order.
    /// </summary>
    private struct MARGINS
    {
        public int cxLeftWidth;
        public int cxRightWidth;
        public int cyTopHeight;
        public int cyBottomHeight;
    }
}
