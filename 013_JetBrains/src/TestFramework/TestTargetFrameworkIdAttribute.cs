/*
 * Attribute that parses a target framework id string once at construction and returns that id
 * through ITestTargetFrameworkIdProvider. It may be applied several times to one class or method.
 */
using System;
using JetBrains.Annotations;
using JetBrains.Util.Dotnet.TargetFrameworkIds;

namespace JetBrains.TestFramework
{
  /// <summary>
  /// Use this attribute when some test data need a specific <see cref="TargetFrameworkId"/>
  /// </summary>
  [PublicAPI, AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, AllowMultiple = true)]
  public class TestTargetFrameworkIdAttribute : Attribute, ITestTargetFrameworkIdProvider
  {
    private readonly TargetFrameworkId myTargetFrameworkId;

    public TestTargetFrameworkIdAttribute([NotNull] string targetFrameworkId)
    {
      myTargetFrameworkId = TargetFrameworkId.Create(targetFrameworkId);
    }

    public TargetFrameworkId GetTargetFrameworkId()
    {
      return myTargetFrameworkId;
    }

    public bool Inherits { get; set; }
  }
}
