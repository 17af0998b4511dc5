// Stand-in for the platform's description of a reference of a project to an assembly file.
using JetBrains.Metadata.Reader.API;
using JetBrains.Metadata.Utils;
using JetBrains.Util;

namespace JetBrains.ProjectModel.Update
{
  public class ProjectToAssemblyReferenceDescriptor : IProjectReferenceDescriptor
  {
    public ProjectToAssemblyReferenceDescriptor(TargetFrameworkId targetFrameworkId, AssemblyNameInfo assemblyName, FileSystemPath location)
    {
      TargetFrameworkId = targetFrameworkId;
      AssemblyName = assemblyName;
      Location = location;
    }

    public TargetFrameworkId TargetFrameworkId { get; }

    public AssemblyNameInfo AssemblyName { get; }

    /// <summary>The assembly's name; the file's name when its name is not known.</summary>
    public string Name => AssemblyName.IsEmpty ? Location.NameWithoutExtension : AssemblyName.Name;

    public FileSystemPath Location { get; }
  }
}
