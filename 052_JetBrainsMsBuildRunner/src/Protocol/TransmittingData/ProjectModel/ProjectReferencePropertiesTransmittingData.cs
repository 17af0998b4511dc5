/*
 * Serializable flags and alias list for one reference, read from MSBuild item metadata by
 * GetProjectReferenceProperties.
 */
using System;

namespace JetBrains.MsBuildRunner.Protocol.TransmittingData.ProjectModel
{
  [Serializable]
  public class ProjectReferencePropertiesTransmittingData : IProjectReferencePropertiesTransmittingData
  {
    /// <summary>
    /// Alias list stored when an item names no aliases.
    /// </summary>
    public static readonly string Global = "global";

    public bool CopyLocal { get; set; }
    public bool EmbedInteropTypes { get; set; }
    public string AliasList { get; set; }
    public bool AutoReferenced { get; set; }
  }
}
