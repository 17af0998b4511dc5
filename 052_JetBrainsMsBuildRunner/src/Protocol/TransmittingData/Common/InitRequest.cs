/*
 * Carries the settings that open a build session: an identifier, a tools version, a timeout for
 * project-finish events, global properties for the whole build and a list of projects with their
 * own properties; ToString renders all of it on one line.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace JetBrains.MsBuildRunner.Protocol.TransmittingData.Common
{
  [Serializable]
  public class InitRequest : IInitRequest
  {
    public InitRequest()
    {
      // Both collections start empty, so ToString can join them without a null check.
      ProjectsWithGlobalProperties = new List<ProjectWithGlobalProperties>();
      GlobalProperties = new Dictionary<string, string>();
    }

    // MelbeTra disable InconsistentNaming
    public Guid Id { get; set; }
    public List<ProjectWithGlobalProperties> ProjectsWithGlobalProperties { get; set; }
    public IDictionary<string, string> GlobalProperties { get; set; }
    public string ToolsVersion { get; set; }
    public int TimeoutForFinishProjectEvents { get; set; }

    public override string ToString()
    {
      return string.Format("Id: {0}, ToolsVersion: {1}, GlobalProperties: {2}, ProjectsWithGlobalProperties: {3}", Id, ToolsVersion, string.Join(", ", GlobalProperties.Select(x => string.Format("{0} {1}", x.Key, x.Value))),
                           string.Join(", ", ProjectsWithGlobalProperties));
    }
  }
}
