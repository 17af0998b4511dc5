/*
 * Feature presenter that exposes a sequence of environment section entries for the internal
 * toolkit explorer.
 */
using System.Collections.Generic;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters.Interface;
using JetBrains.dotCover.Workspace.Contract.InternalToolkit.EnvironmentSectionExplorer;

namespace JetBrains.dotCover.Interactive.Presentation.InternalToolkit.Presenters.Interface.EnvironmentSectionExplorer
{
  public interface IEnvironmentSectionExplorerPresenter : IFeaturePresenter
  {
    IEnumerable<EnvironmentSectionEntry> Entries { get; }
  }
}
