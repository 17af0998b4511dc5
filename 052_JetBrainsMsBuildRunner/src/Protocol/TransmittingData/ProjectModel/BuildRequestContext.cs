/*
 * Serializable request context that holds alias-tagged item types and assembly target names; the
 * constructor creates both lists empty, so neither starts out null.
 */
using System;
using System.Collections.Generic;

namespace JetBrains.MsBuildRunner.Protocol.TransmittingData.ProjectModel
{
  [Serializable]
  public class BuildRequestContext : IBuildRequestContext
  {
    public BuildRequestContext()
    {
      ItemTypes = new List<BuildActionWithAlias>();
      AssemblyTargets = new List<string>();
    }

    public List<BuildActionWithAlias> ItemTypes { get; set; }

    public List<string> AssemblyTargets { get; set; }

    public override string ToString()
    {
      // Each item prints through its own ToString, so two items come out as "Alias: a; Alias: b".
      return string.Format("ItemTypes: {0}, AssemblyTargets: {1}", string.Join("; ", ItemTypes), string.Join("; ", AssemblyTargets));
    }
  }
}
