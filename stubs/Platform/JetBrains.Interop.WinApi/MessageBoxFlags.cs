// Stand-in for the Windows message box flags (MB_*): the button types in the low four bits.
using System;

namespace JetBrains.Interop.WinApi
{
  [Flags]
  public enum MessageBoxFlags : uint
  {
    OK = 0x0,
    OKCancel = 0x1,
    AbortRetryIgnore = 0x2,
    YesNoCancel = 0x3,
    YesNo = 0x4,
    RetryCancel = 0x5,
    CancelTryContinue = 0x6,
    TypesMask = 0xF,
    MB_YESNO = YesNo,
    MB_ICONHAND = 0x10
  }
}
