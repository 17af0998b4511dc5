/*
 * Serializable holder for project model data: referenced assemblies and referenced projects, each
 * keyed by framework id plus path, and a list of compile item paths.
 */
using System;
using System.Collections.Generic;

namespace JetBrains.MsBuildRunner.Protocol.TransmittingData.ProjectModel
{
  [Serializable]
  public class MsBuildDataTransmittingData : IMsBuildDataTransmittingData
  {
    /// <summary>
    /// All three collections start out empty, so the fill helpers can add entries directly; the
    /// setters can still replace them.
    /// </summary>
    public MsBuildDataTransmittingData()
    {
      ReferencedAssemblies = new Dictionary<TargetFrameworkIdWithFileSystemPath, IProjectReferencePropertiesTransmittingData>();
      ReferencedProjects = new Dictionary<TargetFrameworkIdWithFileSystemPath, IProjectReferencePropertiesTransmittingData>();
      CompileItems = new List<string>();
    }


    #region IMsBuildDataTransmittingData Members

    /// <summary>
    /// Keys compare by framework id and path value, so writing the same pair twice replaces the
    /// earlier properties.
    /// </summary>
    public IDictionary<TargetFrameworkIdWithFileSystemPath, IProjectReferencePropertiesTransmittingData> ReferencedAssemblies { get; set; }
    public IDictionary<TargetFrameworkIdWithFileSystemPath, IProjectReferencePropertiesTransmittingData> ReferencedProjects { 
      get; set; }

    public IList<string> CompileItems { get; set; }

    #endregion
  }
}
