/*
 * Per-user solution loading settings: a predicate over solution-file projects, plus optional
 * global properties and tools version.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using JetBrains.ProjectModel.SolutionFileParser;

namespace JetBrains.ProjectModel.MsBuild
{
  public interface IMsBuildSolutionUserProfile
  {
    [NotNull] Predicate<SlnFileProject> Filter { get; }
    [CanBeNull] IDictionary<string, string> GlobalProperties { get; }
    [CanBeNull] string ToolsVersion { get; }

  }
}
