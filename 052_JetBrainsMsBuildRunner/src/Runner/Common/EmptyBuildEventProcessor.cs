/*
 * Build event processor that does nothing: filtering returns a shared empty list and processing
 * returns null, so callers must handle a null result.
 */
using System.Collections.Generic;
using JetBrains.MsBuildRunner.Runner.SolutionBuilder.BuildEvents;
using JetBrains.MsBuildRunner.Protocol.TransmittingData.Common;
using JetBrains.Util;
using Microsoft.Build.Framework;

namespace JetBrains.MsBuildRunner.Runner.Common
{
  public class EmptyBuildEventProcessor : IBuildEventProcessor
  {
    public IEnumerable<IBuildEventArgsInfo> TryGetFilteredArgsInfo(BuildEventArgs buildEvent, MessageImportance applicableImportance)
    {
      return EmptyList<IBuildEventArgsInfo>.InstanceList;
    }

    public IBuildEventProcessingResult Process(IEnumerable<IBuildEventArgsInfo> allInfos, FileSystemPath realProjectFileName)
    {
      return null;
    }
  }
}
