/*
 * Adapts the module-statistics model for display. Enabled and CurrentSnapshotPath pass straight
 * through to the model. Modules regroups the model's flat list of load records into one module
 * presenter per metadata index, sorted by module name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using JetBrains.dotCover.Interactive.Presentation.InternalToolkit.Presenters.Interface.ModuleStatSectionExplorer;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters.Interface;
using JetBrains.dotCover.Workspace.Contract.InternalToolkit.ModuleStatSectionExplorer;

namespace JetBrains.dotCover.Interactive.Presentation.InternalToolkit.Presenters.ModuleStatSectionExplorer
{
  [SnapshotPresentationComponent]
  public class ModuleStatSectionExplorerPresenter : IModuleStatSectionExplorerPresenter
  {
    private readonly IModuleStatSectionExplorerModel myModel;

    public ModuleStatSectionExplorerPresenter([NotNull] IModuleStatSectionExplorerModel model)
    {
      if (model==null) throw new ArgumentNullException(nameof(model));

      myModel=model;
    }

    public bool Enabled => myModel.IsModuleStatSectionAvailable();

    public IEnumerable<IModulePresenter> Modules
    {
      get
      {
        // The model is queried on each read of Modules. Grouping, projection and sorting run only
        // when the result is enumerated, and they run again on every enumeration.
        var loadInfos=myModel.GetModulesLoadInfo();

        return loadInfos.GroupBy(loadInfo => loadInfo.MetadataIndex)
          .Select(group =>
            {
              // The module's identity fields come from the first record in each group. For
              // example, if two loads share index 5 but carry different names, the first record's
              // name is used.
              var loadInfo=group.First();
              var loadsInfo=group.Select(
                l => new ModuleLoadInfoPresenter(l.IsMatch, l.HasPdb, l.ModulePath, l.AssemblyName, l.AssemblyVersion)).Cast<IModuleLoadInfoPresenter>();

              return new ModulePresenter(loadInfo.MetadataIndex, loadInfo.Mvid, loadInfo.ModuleName, loadsInfo);
            }
          ).OrderBy(module => module.ModuleName).Cast<IModulePresenter>();
      }
    }

    public string CurrentSnapshotPath => myModel.GetSnapshotPath();
  }
}
