// Stand-in for the project model's resolution of an assembly's name in a folder: the first file of the name with one of
// the extensions whose assembly has that name (and, when the reference names one, at least that version).
using System;
using JetBrains.Application.platforms;
using JetBrains.Metadata.Utils;
using JetBrains.Util;

namespace JetBrains.ProjectModel.model2.Assemblies
{
  public static class AssemblyReferencesResolverUtil
  {
    /// <summary>Null when the folder holds no such assembly.</summary>
    public static FileSystemPath ResolveInDirectory(AssemblyNameInfo referenceName, FileSystemPath folder, AssemblyInfoDatabase assemblyInfoDatabase,
      AssemblyNamesInterner interner, string[] extensions)
    {
      foreach (var extension in extensions)
      {
        var file = folder.Combine(referenceName.Name + extension);
        var name = assemblyInfoDatabase.GetAssemblyName(file);
        if (name == null || !string.Equals(name.Name, referenceName.Name, StringComparison.OrdinalIgnoreCase))
          continue;
        if (referenceName.Version != null && name.Version != null && name.Version < referenceName.Version)
          continue;
        interner.Intern(name);
        return file;
      }
      return null;
    }
  }
}
