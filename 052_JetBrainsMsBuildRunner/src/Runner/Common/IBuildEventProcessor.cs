/*
 * Handles MSBuild events in two steps: TryGetFilteredArgsInfo turns one event into zero or more
 * infos filtered by importance, and Process combines the collected infos for one project file into
 * a result.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using JetBrains.MsBuildRunner.Protocol.TransmittingData.Common;
using JetBrains.MsBuildRunner.Runner.SolutionBuilder.BuildEvents;
using JetBrains.Util;
using Microsoft.Build.Framework;

namespace JetBrains.MsBuildRunner.Runner.Common
{
  public interface IBuildEventProcessor
  {
    [NotNull, ItemNotNull]
    IEnumerable<IBuildEventArgsInfo> TryGetFilteredArgsInfo(BuildEventArgs buildEvent, MessageImportance applicableImportance);

    IBuildEventProcessingResult Process(IEnumerable<IBuildEventArgsInfo> allInfos, [NotNull] FileSystemPath realProjectFileName);
  }
}
