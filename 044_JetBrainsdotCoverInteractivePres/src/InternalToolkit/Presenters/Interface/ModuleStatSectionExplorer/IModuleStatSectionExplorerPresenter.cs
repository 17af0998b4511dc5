/*
 * Read-only presenters for a module statistics explorer. Each module has a metadata index, an MVID
 * and a name, and lists load records giving path, assembly name, version, PDB presence and a match
 * flag. The section presenter exposes the modules, an enabled flag and the current snapshot path.
 */
using System;
using System.Collections.Generic;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters.Interface;

namespace JetBrains.dotCover.Interactive.Presentation.InternalToolkit.Presenters.Interface.ModuleStatSectionExplorer
{
  public interface IModuleLoadInfoPresenter
  {
    bool IsMatch { get; }
    bool HasPdb { get; }
    string ModulePath { get; }
    string AssemblyName { get; }
    Version AssemblyVersion { get; }
  }

  public interface IModulePresenter
  {
    uint MetadataIndex { get; }
    string Mvid { get; }
    string ModuleName { get; }
    IEnumerable<IModuleLoadInfoPresenter> LoadsInfo { get; }
  }

  public interface IModuleStatSectionExplorerPresenter : IFeaturePresenter
  {
    bool Enabled { get; }
    IEnumerable<IModulePresenter> Modules { get; }
    string CurrentSnapshotPath { get; }
  }
}
