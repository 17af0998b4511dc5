// Stand-in for the memory unit-testing framework's checks of the test process's memory. They need the framework's
// profiler, which no process runs under here: a check is then skipped when the test's DotMemoryUnit attribute (on the
// method, its class or its assembly) says FailIfRunWithoutSupport = false, and fails otherwise.
using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;

namespace JetBrains.dotMemoryUnit
{
  public static class dotMemory
  {
    public static void Check(Action<Memory> check)
    {
      var attribute = new StackTrace().GetFrames()?.Select(frame => frame.GetMethod()).Where(method => method != null)
        .Select(method => method.GetCustomAttribute<DotMemoryUnitAttribute>() ?? method.DeclaringType?.GetCustomAttribute<DotMemoryUnitAttribute>()
                          ?? method.DeclaringType?.Assembly.GetCustomAttribute<DotMemoryUnitAttribute>())
        .FirstOrDefault(found => found != null);
      if (attribute != null && !attribute.FailIfRunWithoutSupport)
        return;
      throw new DotMemoryUnitException("The memory check needs the test to run under the memory unit-testing framework's profiler.");
    }
  }
}
