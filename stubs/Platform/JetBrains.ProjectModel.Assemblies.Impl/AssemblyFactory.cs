// Stand-in for the platform's factory of the solution's assembly files (the assemblies' model is the host's): one file
// a place, made when first asked for, of an assembly named as the file's metadata names it (its file name where the
// file can't be read); its target framework is not read.
using System.Collections.Generic;
using JetBrains.ProjectModel.Model2.Assemblies.Interfaces;
using JetBrains.Metadata.Utils;
using JetBrains.Util;

namespace JetBrains.ProjectModel.Assemblies.Impl
{
  [SolutionComponent]
  public class AssemblyFactory
  {
    private readonly Dictionary<VirtualFileSystemPath, IAssemblyFile> myFiles = new Dictionary<VirtualFileSystemPath, IAssemblyFile>();

    public IAssemblyFile GetOrCreateAssemblyFile(AssemblyLocation location)
    {
      lock (myFiles)
      {
        if (!myFiles.TryGetValue(location.AssemblyPhysicalPath, out var file))
          myFiles[location.AssemblyPhysicalPath] = file = new AssemblyFile(location);
        return file;
      }
    }

    private sealed class AssemblyFile : IAssemblyFile, IAssembly
    {
      public AssemblyFile(AssemblyLocation location)
      {
        Location = location;
        var path = location.AssemblyPhysicalPath.FullPath;
        try
        {
          AssemblyName = new AssemblyNameInfo(System.Reflection.AssemblyName.GetAssemblyName(path));
        }
        catch (System.Exception exception) when (exception is System.IO.IOException || exception is System.BadImageFormatException ||
                                                 exception is System.ArgumentException || exception is System.Security.SecurityException)
        {
          AssemblyName = new AssemblyNameInfo(System.IO.Path.GetFileNameWithoutExtension(path), null);
        }
      }

      public IAssembly Assembly => this;

      public AssemblyNameInfo AssemblyName { get; }

      public AssemblyLocation Location { get; }

      public IList<IAssemblyFile> GetFiles() => new IAssemblyFile[] {this};

      public JetBrains.Util.Dotnet.TargetFrameworkIds.TargetFrameworkId TargetFrameworkId => null;
    }
  }
}
