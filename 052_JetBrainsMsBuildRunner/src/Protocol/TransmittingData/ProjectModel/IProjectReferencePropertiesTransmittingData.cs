/*
 * Holds one reference's properties: copy-local, interop embedding, aliases and auto-reference
 * flag.
 */
namespace JetBrains.MsBuildRunner.Protocol.TransmittingData.ProjectModel
{
  public interface IProjectReferencePropertiesTransmittingData
  {
    bool CopyLocal { get; }
    bool EmbedInteropTypes { get; }
    string AliasList { get; }
    bool AutoReferenced { get; }
  }
}
