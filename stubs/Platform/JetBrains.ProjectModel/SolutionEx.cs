// Stand-in for the platform's helpers of a solution called as static methods: its components of a type.
using System.Collections.Generic;

namespace JetBrains.ProjectModel
{
  public static class SolutionEx
  {
    public static IEnumerable<T> GetComponents<T>(ISolution solution) => solution.GetComponents<T>();
  }
}
