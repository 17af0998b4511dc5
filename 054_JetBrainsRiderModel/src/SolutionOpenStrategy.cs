using System;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Impl;

namespace JetBrains.Rider.Model
{
  /// <summary>
  /// How the solution model's solution is opened: the solution file and whether its packages are restored.
  /// Each way (an existing solution, a new one with a new or an existing project) travels as its own class
  /// through the registry.
  /// </summary>
  public abstract class SolutionOpenStrategy : RdBindableBase
  {
    protected SolutionOpenStrategy([JetBrains.Annotations.NotNull] string solutionFilePath, bool restorePackages)
    {
      if (solutionFilePath == null) throw new ArgumentNullException("solutionFilePath");
      SolutionFilePath = solutionFilePath;
      RestorePackages = restorePackages;
    }

    protected SolutionOpenStrategy([JetBrains.Annotations.NotNull] string solutionFilePath) : this(solutionFilePath, false)
    {
    }

    [JetBrains.Annotations.NotNull] public string SolutionFilePath { get; private set; }
    public bool RestorePackages { get; private set; }

    public static CtxReadDelegate<SolutionOpenStrategy> Read = Polymorphic<SolutionOpenStrategy>.Read;

    public static CtxWriteDelegate<SolutionOpenStrategy> Write = Polymorphic<SolutionOpenStrategy>.Write;
  }
}
