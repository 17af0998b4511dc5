// Stand-in for the platform's assertions whose data may be private to the user: the failure is logged with the data.
using System.Linq;
using JetBrains.Util.Logging;

namespace JetBrains.Util
{
  public static class AssertionWithSensitiveData
  {
    public static void Fail(string message, params Pair<string, object>[] data) =>
      Logger.LogError("Assertion failed: " + message + string.Concat(data.Select(pair => string.Format(", {0}: {1}", pair.First, pair.Second))));
  }
}
