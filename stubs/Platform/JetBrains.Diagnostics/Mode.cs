// Stand-in for the platform's mode of the run: whether internal assertions are on.
using System;

namespace JetBrains.Diagnostics
{
  public static class Mode
  {
    /// <summary>Whether the product runs with its internal assertions on (set JETBRAINS_ASSERTION_MODE to true).</summary>
    public static bool IsAssertion => string.Equals(Environment.GetEnvironmentVariable("JETBRAINS_ASSERTION_MODE"), "true", StringComparison.OrdinalIgnoreCase);
  }
}
