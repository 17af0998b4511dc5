/*
 * Serializable holder of a single alias string, which ToString prints as "Alias: " followed by the
 * value.
 */
using System;

namespace JetBrains.MsBuildRunner.Protocol.TransmittingData.ProjectModel
{
  [Serializable]
  public class BuildActionWithAlias
  {
    public string Alias { get; set; }

    public override string ToString()
    {
      return string.Format("Alias: {0}", Alias);
    }
  }
}
