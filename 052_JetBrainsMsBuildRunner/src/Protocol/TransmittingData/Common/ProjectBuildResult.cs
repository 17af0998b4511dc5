/*
 * Serializable record that groups one project's file name with its target-output, project-instance
 * and build-event results. ToString prints all four parts on one line.
 */
using System;

namespace JetBrains.MsBuildRunner.Protocol.TransmittingData.Common
{
  [Serializable]
  public class ProjectBuildResult
  {
    public string ProjectFileName { get; set; }

    public TargetsBuildResult TargetBuildResult { get; set; }

    public ProjectInstanceResult ProjectInstanceResult { get; set; }

    public BuildEventsResult BuildEventsResult { get; set; }

    public override string ToString()
    {
      // string.Format renders a null argument as an empty string, so an unset part shows up blank
      // instead of throwing.
      return string.Format("ProjectFileName: {0}, TargetBuildResult: {1}, ProjectInstanceResult: {2}; BuildEventsResult: {3};", ProjectFileName, TargetBuildResult, ProjectInstanceResult, BuildEventsResult);
    }
  }
}
