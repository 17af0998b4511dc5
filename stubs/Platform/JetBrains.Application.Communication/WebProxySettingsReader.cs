// Stand-in for the IDE's reader of the web proxy settings (a host service, not rebuilt): nothing of it is called here.
namespace JetBrains.Application.Communication
{
  public class WebProxySettingsReader
  {
  }
}
