/*
 * A fixed set of options for loading solution projects: a project filter, optional global
 * properties and an optional tools version, all set once in the constructor.
 */
using System;
using System.Collections.Generic;
using JetBrains.ProjectModel.SolutionFileParser;
using JetBrains.Util;


namespace JetBrains.ProjectModel.MsBuild
{
  public class MsBuildDefaultUserProfile : IMsBuildSolutionUserProfile
  {
    /// <summary>
    /// Accepts every project and leaves global properties and tools version null.
    /// </summary>
    public static readonly MsBuildDefaultUserProfile Instance =
      new MsBuildDefaultUserProfile(JetPredicate<SlnFileProject>.True, null, null);

    public MsBuildDefaultUserProfile(Predicate<SlnFileProject> filter, IDictionary<string, string> globalProperties = null, string toolsVersion = null)
    {
      Filter = filter;
      GlobalProperties = globalProperties;
      ToolsVersion = toolsVersion;
    }

    public Predicate<SlnFileProject> Filter { get; private set; }
    public IDictionary<string, string> GlobalProperties { get; private set; }
    public string ToolsVersion { get; private set; }
  }
}
