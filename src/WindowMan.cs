using UnityEngine;
using System;
using System.Runtime.InteropServices;

public class WindowMan : MonoBehaviour
{
    public int width = 0;
    public int height = 0;
    public bool borderless = false;

    [DllImport("USER32.DLL")]
    public static extern int SetWindowLong(IntPtr hWnd, int _nIndex, int dwNewLong);

    readonly string WINDOW_NAME = "KSPLauncher";
    [DllImport("user32.dll", EntryPoint = "FindWindow", SetLastError = true)]
    static extern IntPtr FindWindowByCaption(IntPtr ZeroOnly, string lpWindowName);
    [DllImport("user32.dll")]
    static extern bool DrawMenuBar(IntPtr hWnd);
    [DllImport("user32.dll")]
    static extern bool SetWindowPos(IntPtr hWnd, int hWndInsertAfter, int x, int y, int cx, int cy, uint wFlags);

    int cWidth;
    int cHeight;
    
    const int GWL_STYLE = -16;
    const int WS_BORDER = 0x00800000;
    const int WS_CAPTION = 12582912;
    const int WS_SYSMENU = 0x00080000;
    const int WS_MINIMIZEBOX = 131072;
    const int SWP_SHOWWINDOW = 0x0040;

    // Use this for initialization
    void Start()
    {
        cWidth = Screen.currentResolution.width;
        cHeight = Screen.currentResolution.height;
        #if !UNITY_EDITOR && UNITY_STANDALONE_WIN
            WindowedBorderless(960, 600);
        #endif
    }

    public void WindowedBorderless(int _width, int _height)
    {
        IntPtr appwnd = FindWindowByCaption(IntPtr.Zero, WINDOW_NAME);
         
        SetWindowLong(appwnd, GWL_STYLE, (WS_SYSMENU));
        SetWindowPos(appwnd, -2, cWidth / 2 - 480, cHeight / 2 - 300, _width, _height, SWP_SHOWWINDOW);
        DrawMenuBar(appwnd);
    }

}
