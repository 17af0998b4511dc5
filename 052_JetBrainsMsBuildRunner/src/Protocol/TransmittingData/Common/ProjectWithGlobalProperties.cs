/*
 * Holds one project's path, GUID and its own MSBuild global properties as a serializable value.
 * The constructor copies the dictionary it is given, so later changes to the caller's map do not
 * reach this object.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace JetBrains.MsBuildRunner.Protocol.TransmittingData.Common
{
  [Serializable]
  public class ProjectWithGlobalProperties
  {
    public ProjectWithGlobalProperties(string projectPath, Guid projectGuid, IDictionary<string, string> globalProperties)
    {
      ProjectPath = projectPath;
      ProjectGuid = projectGuid;
      GlobalProperties = new Dictionary<string, string>(globalProperties);
    }

    public string ProjectPath { get; private set; }

    public Guid ProjectGuid { get; private set; }

    public IDictionary<string, string> GlobalProperties { get; private set; }

    public override string ToString()
    {
      // Each property is written as "key value", with the pairs joined by a comma and a space. An
      // empty map leaves nothing after "GlobalProperties:".
      return $"ProjectWithGlobalProperties : ProjectPath: {ProjectPath}, ProjectGuid {ProjectGuid}, GlobalProperties: {string.Join(", ", GlobalProperties.Select(x => $"{x.Key} {x.Value}"))}";
    }
  }
}
