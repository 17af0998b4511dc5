/*
 * Wraps one copy-task result as a tree node. Most properties read straight through to the wrapped
 * result. The node adds the owning project and a nullable IsConsistent property, which
 * CopyLocalFilesViewModel sets after checking the files and which stays null until then.
 */
using System;
using JetBrains.Annotations;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.Platform.MsBuildHost.Models;
using JetBrains.ProjectModel;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Internal.CopyLocal.ViewModel
{
  public class CopyTaskResultViewModel
  {
    public CopyTaskResultViewModel(Lifetime lifetime, IProject project, RdCopyTaskResult copyTaskResult)
    {
      myCopyTaskResult = copyTaskResult;
      // Starts as null and lives for the given lifetime.
      IsConsistent = new Property<bool?>(lifetime, nameof(IsConsistent), null);
      Project = project;
    }

    public bool IsValid => myCopyTaskResult.IsValid;

    public bool Redundant => myCopyTaskResult.Redundant;

    [CanBeNull] public string ErrorMessage => myCopyTaskResult.ErrorMessage;

    [NotNull] public string TargetName => myCopyTaskResult.TargetName;

    [NotNull] public string Source => myCopyTaskResult.Source;

    [NotNull] public string Destination => myCopyTaskResult.Destination;

    public DateTime SourceTimestamp => myCopyTaskResult.SourceTimestamp;

    public DateTime DestinationTimestamp => myCopyTaskResult.DestinationTimestamp;

    public IProject Project { get; }
    public IProperty<bool?> IsConsistent { get; }

    /// <summary>
    /// The ffff format gives four fractional digits of seconds; the Error part is appended only
    /// when ErrorMessage is neither null nor empty.
    /// </summary>
    public override string ToString()
    {
      return
        $"Target: {TargetName} . Copy '{Source}'({SourceTimestamp.ToString("yyyy.MM.dd HH:mm:ss.ffff")}) " +
        $"to '{Destination}'({DestinationTimestamp.ToString("yyyy.MM.dd HH:mm:ss.ffff")})." +
        $"{(string.IsNullOrEmpty(ErrorMessage) ? "" : $" Error: {ErrorMessage}")}";
    }

    private readonly RdCopyTaskResult myCopyTaskResult;
  }
}
