// Stand-in for the platform's properties of a project's reference: by default copied to the output, under the global
// alias, interop types not embedded.
namespace JetBrains.ProjectModel.Properties
{
  public class ProjectReferenceProperties : IProjectReferenceProperties
  {
    public bool CopyLocal { get; set; } = true;

    public string AliasList { get; set; } = "";

    public bool EmbedInteropTypes { get; set; }
  }
}
