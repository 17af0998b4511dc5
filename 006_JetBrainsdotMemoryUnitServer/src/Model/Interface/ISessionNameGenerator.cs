/*
 * Generates a test session name and exposes a session-name wildcard string.
 */
namespace JetBrains.dotMemoryUnit.Server.Model.Interface
{
  public interface ISessionNameGenerator
  {
    string GenerateTestSessionName();

    string TestSessionNameWildcard { get; }
  }
}
