// Stand-in for the IDE's manager of Windows message hooks (a host, not rebuilt).
namespace JetBrains.Application.Interop.NativeHook
{
  public interface IWindowsHookManager
  {
  }
}
