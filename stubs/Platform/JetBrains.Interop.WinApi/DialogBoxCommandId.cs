// Stand-in for the Windows dialog box command ids (ID*): the button that closed a message box.
namespace JetBrains.Interop.WinApi
{
  public enum DialogBoxCommandId
  {
    IdOk = 1,
    IdCancel = 2,
    IdYes = 6,
    IdNo = 7,
    IDYES = IdYes
  }
}
