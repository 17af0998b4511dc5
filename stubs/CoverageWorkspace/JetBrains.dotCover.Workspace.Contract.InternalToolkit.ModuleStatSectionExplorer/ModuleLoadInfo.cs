// Stand-in for the coverage workspace's record of a module loaded while coverage ran: the module (by its metadata index,
// MVID and name), where it was loaded from, its assembly, whether it matched the snapshot's and had symbols.
using System;

namespace JetBrains.dotCover.Workspace.Contract.InternalToolkit.ModuleStatSectionExplorer
{
  public sealed class ModuleLoadInfo
  {
    public ModuleLoadInfo(uint metadataIndex, string mvid, string moduleName, bool isMatch, bool hasPdb, string modulePath, string assemblyName,
      Version assemblyVersion)
    {
      MetadataIndex = metadataIndex;
      Mvid = mvid;
      ModuleName = moduleName;
      IsMatch = isMatch;
      HasPdb = hasPdb;
      ModulePath = modulePath;
      AssemblyName = assemblyName;
      AssemblyVersion = assemblyVersion;
    }

    public uint MetadataIndex { get; }
    public string Mvid { get; }
    public string ModuleName { get; }
    public bool IsMatch { get; }
    public bool HasPdb { get; }
    public string ModulePath { get; }
    public string AssemblyName { get; }
    public Version AssemblyVersion { get; }
  }
}
