/*
 * Identifies a test server instance; only a default instance is defined.
 */
namespace JetBrains.Platform.Test.Integration.FrameworkCommon.Server
{
  public enum InTestServerId
  {
    DefaultInstance
  }
}
