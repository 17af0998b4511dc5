/*
 * Names a test session Run- followed by the local time to the millisecond; the wildcard has one ?
 * at each digit position of that format.
 */
using System;
using JetBrains.Annotations;
using JetBrains.dotMemoryUnit.Server.Model.Interface;

namespace JetBrains.dotMemoryUnit.Server.Model
{
  [UsedImplicitly]
  public class SessionNameGenerator : ISessionNameGenerator
  {
    public string TestSessionNameWildcard => "Run-????-??-??T??-??-??.???";

    public string GenerateTestSessionName()
    {
      return $"Run-{DateTime.Now:yyyy-MM-ddTHH-mm-ss.fff}";
    }
  }
}
