// Stand-in for the platform's reading of a native list view (a window of this process) through its messages.
using System.Runtime.InteropServices;

namespace JetBrains.Interop.WinApi
{
  public static unsafe class ListViewUtil
  {
    private const uint LVM_FIRST = 0x1000;
    private const uint LVM_GETNEXTITEM = LVM_FIRST + 12;
    private const uint LVM_GETSELECTEDCOUNT = LVM_FIRST + 50;
    private const uint LVM_GETITEMTEXTW = LVM_FIRST + 115;
    private const int LVNI_SELECTED = 0x2;

    [StructLayout(LayoutKind.Sequential)]
    private struct LVITEMW
    {
      public uint mask;
      public int iItem;
      public int iSubItem;
      public uint state;
      public uint stateMask;
      public char* pszText;
      public int cchTextMax;
      public int iImage;
      public nint lParam;
      public int iIndent;
      public int iGroupId;
      public uint cColumns;
      public uint* puColumns;
      public int* piColFmt;
      public int iGroup;
    }

    public static int GetSelectedCount(void* listView) => (int) User32Dll.SendMessageW(listView, LVM_GETSELECTEDCOUNT, 0, 0);

    /// <summary>The index of the next selected row after the one given (-1: from the first); -1 when there is none.</summary>
    public static int GetNextSelectedItemIndex(void* listView, int after) => (int) User32Dll.SendMessageW(listView, LVM_GETNEXTITEM, after, LVNI_SELECTED);

    /// <summary>The text of the row's column; null when it has none.</summary>
    public static string GetText(void* listView, int item, int column)
    {
      const int capacity = 1024;
      var buffer = stackalloc char[capacity];
      var lvItem = new LVITEMW {iSubItem = column, pszText = buffer, cchTextMax = capacity};
      var length = (int) User32Dll.SendMessageW(listView, LVM_GETITEMTEXTW, item, (nint) (&lvItem));
      return length > 0 ? new string(lvItem.pszText, 0, length) : null;
    }
  }
}
