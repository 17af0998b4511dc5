// Stand-in for the IDE's reader of the web proxy settings (a host service, not rebuilt), a shell
// component: nothing of it is called here.
namespace JetBrains.Application.Communication
{
  [JetBrains.Application.ShellComponent]
  public class WebProxySettingsReader
  {
  }
}
