/*
 * Serializable wrapper around one build-event processing result; ToString prints that result under
 * its property name.
 */
using System;

namespace JetBrains.MsBuildRunner.Protocol.TransmittingData.Common
{
  [Serializable]
  public class BuildEventsResult
  {
    public IBuildEventProcessingResult BuildEventProcessingResult { get; set; }

    public override string ToString()
    {
      return string.Format($"{nameof(BuildEventProcessingResult)}: {{0}}", BuildEventProcessingResult);
    }
  }
}
