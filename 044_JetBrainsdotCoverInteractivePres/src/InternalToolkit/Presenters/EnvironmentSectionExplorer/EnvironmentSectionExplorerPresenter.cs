/*
 * Exposes the environment section entries of a snapshot model to a view. The entries are fetched
 * from the model once, on first read, and then reused. The model is required at construction.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using JetBrains.dotCover.Interactive.Presentation.InternalToolkit.Presenters.Interface.EnvironmentSectionExplorer;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters.Interface;
using JetBrains.dotCover.Workspace.Contract.InternalToolkit.EnvironmentSectionExplorer;

// MelbeTra disable once CheckNamespace
namespace JetBrains.dotCover.Interactive.Presentation.InternalToolkit.Presenters.EnvironmentSectionExplorer
{
  [SnapshotPresentationComponent]
  internal class EnvironmentSectionExplorerPresenter : IEnvironmentSectionExplorerPresenter
  {
    private readonly IEnvironmentSectionExplorerModel myModel;

    private IEnumerable<EnvironmentSectionEntry> myEntries;

    public EnvironmentSectionExplorerPresenter([NotNull] IEnvironmentSectionExplorerModel model)
    {
      myModel = model ?? throw new ArgumentNullException(nameof(model));
    }

    /// <summary>
    /// The first read calls GetEntries and caches the result. If the model returns null, nothing is
    /// cached and the next read asks the model again.
    /// </summary>
    public IEnumerable<EnvironmentSectionEntry> Entries => myEntries ?? (myEntries = myModel.GetEntries());
  }
}
