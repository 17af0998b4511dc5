/*
 * A module load record for display: whether the load matched, whether it has a PDB, its path, and
 * the assembly name and version. ModuleStatSectionExplorerPresenter creates one for each load the
 * model reports.
 */
using System;

namespace JetBrains.dotCover.Interactive.Presentation.InternalToolkit.Presenters.ModuleStatSectionExplorer
{
  public class ModuleLoadInfoPresenter : Interface.ModuleStatSectionExplorer.IModuleLoadInfoPresenter
  {
    public bool IsMatch { get; private set; }
    public bool HasPdb { get; private set; }
    public string ModulePath { get; private set; }
    public string AssemblyName { get; private set; }
    public Version AssemblyVersion { get; private set; }

    /// <summary>
    /// Values are stored exactly as given. The code accepts null strings and a null version without
    /// checks.
    /// </summary>
    public ModuleLoadInfoPresenter(bool isMatch, bool hasPdb, string modulePath, string assemblyName, Version assemblyVersion)
    {
      IsMatch=isMatch;
      HasPdb=hasPdb;
      ModulePath=modulePath;
      AssemblyName=assemblyName;
      AssemblyVersion=assemblyVersion;
    }
  }
}
