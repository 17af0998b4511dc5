// Stand-in for the Windows result codes (HRESULT) that the platform's interop names; the parts name codes by number.
namespace JetBrains.Interop.WinApi
{
  public enum HResults : uint
  {
  }
}
