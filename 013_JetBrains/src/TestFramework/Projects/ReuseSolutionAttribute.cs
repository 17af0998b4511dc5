/*
 * Attribute for a test class or method carrying a flag about whether its solution may be reused.
 */
using System;

namespace JetBrains.TestFramework.Projects
{
  [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method)]
  public class ReuseSolutionAttribute : Attribute
  {
    public ReuseSolutionAttribute(bool canReuseSolution)
    {
      CanReuseSolution = canReuseSolution;
    }

    public bool CanReuseSolution { get; private set; }
  }
}
