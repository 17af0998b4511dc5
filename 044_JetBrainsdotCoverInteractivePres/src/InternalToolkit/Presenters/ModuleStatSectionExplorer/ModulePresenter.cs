/*
 * Holds one module's identity (metadata index, MVID, name) together with the loads seen for it.
 * The explorer presenter builds one of these for each distinct metadata index.
 */
using System.Collections.Generic;
using JetBrains.dotCover.Interactive.Presentation.InternalToolkit.Presenters.Interface.ModuleStatSectionExplorer;
using JetBrains.dotCover.Workspace.Contract.InternalToolkit.ModuleStatSectionExplorer;

namespace JetBrains.dotCover.Interactive.Presentation.InternalToolkit.Presenters.ModuleStatSectionExplorer
{
  public class ModulePresenter : IModulePresenter
  {
    public uint MetadataIndex { get; private set; }
    public string Mvid { get; private set; }
    public string ModuleName { get; private set; }
    /// <summary>
    /// Keeps the sequence it was given. When the explorer presenter supplies it, this is a deferred
    /// query, so each enumeration builds new load presenters.
    /// </summary>
    public IEnumerable<IModuleLoadInfoPresenter> LoadsInfo { get; private set; }

    public ModulePresenter(uint metadataIndex, string mvid, string moduleName, IEnumerable<IModuleLoadInfoPresenter> loadsInfo)
    {
      MetadataIndex=metadataIndex;
      Mvid=mvid;
      ModuleName=moduleName;
      LoadsInfo=loadsInfo;
    }
  }
}
