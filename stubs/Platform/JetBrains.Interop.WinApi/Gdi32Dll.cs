// Stand-in for the platform's gdi32 interop: the region calls that are used (Windows only).
using System.Runtime.InteropServices;

namespace JetBrains.Interop.WinApi
{
  public static unsafe class Gdi32Dll
  {
    [DllImport("gdi32.dll")]
    public static extern void* CreateRectRgn(int left, int top, int right, int bottom);

    [DllImport("gdi32.dll")]
    public static extern int CombineRgn(void* hrgnDest, void* hrgnSrc1, void* hrgnSrc2, int fnCombineMode);

    [DllImport("gdi32.dll")]
    public static extern int DeleteObject(void* hObject);
  }
}
