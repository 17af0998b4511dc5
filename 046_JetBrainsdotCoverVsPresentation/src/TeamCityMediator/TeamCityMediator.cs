/*
 * Handles requests to open a coverage snapshot by passing the file name to the open-snapshot
 * routine with false as its second argument. The progress indicator is not used.
 */
using System;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.Progress;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Actions.Interface;
using JetBrains.MelbeTra.Feature.Services.Integration;

namespace JetBrains.dotCover.Vs.Presentation.TeamCityMediator
{
  [ShellComponent]
  internal class TeamCityMediator : ICoverageSnapshotHandler
  {
    [NotNull]
    private readonly IOpenSnapshotRoutine myOpenSnapshotRoutine;

    public TeamCityMediator([NotNull] IOpenSnapshotRoutine openSnapshotRoutine)
    {
      // Rejects a null routine at construction, so OpenSnapshot can call it without a check.
      if (openSnapshotRoutine == null)
      {
        throw new ArgumentNullException("openSnapshotRoutine");
      }
      myOpenSnapshotRoutine = openSnapshotRoutine;
    }

    public void OpenSnapshot(string fileName, IProgressIndicator progress)
    {
      myOpenSnapshotRoutine.OpenSnapshot(fileName, false);
    }
  }
}
