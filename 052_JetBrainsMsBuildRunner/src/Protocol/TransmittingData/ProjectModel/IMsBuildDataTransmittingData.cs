/*
 * Describes MSBuild project data: referenced assemblies and referenced projects, keyed by target
 * framework and path with their reference properties, plus compile items.
 */
using System.Collections.Generic;

namespace JetBrains.MsBuildRunner.Protocol.TransmittingData.ProjectModel
{
  public interface IMsBuildDataTransmittingData
  {
    IDictionary<TargetFrameworkIdWithFileSystemPath, IProjectReferencePropertiesTransmittingData> ReferencedAssemblies { get; }

    IDictionary<TargetFrameworkIdWithFileSystemPath, IProjectReferencePropertiesTransmittingData> ReferencedProjects { get; }

    IList<string> CompileItems { get; }
  }
}
