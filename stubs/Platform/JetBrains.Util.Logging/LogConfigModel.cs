// Stand-in for the platform's log configuration: an empty one, with no listeners.
namespace JetBrains.Util.Logging
{
  public class LogConfigModel
  {
  }
}
