// Stand-in for the platform's properties of a project that takes SDK references for its target platform.
using JetBrains.ProjectModel.Properties.CPP;

namespace JetBrains.ProjectModel.Properties
{
  public interface ISdkConsumerProperties
  {
    /// <summary>Null when the project names no target platform.</summary>
    TargetPlatformData TargetPlatformData { get; }
  }
}
