// Stand-in for the memory unit-testing interop's description of a task of the run: its place in the run and the values
// of its memory-testing attributes, as the runner's host describes them.
using System;

namespace JetBrains.Platform.Interop.dotMemoryUnit
{
  [Serializable]
  public class TaskDescription
  {
    public TaskDescription(string id, string name, string parentId, string dotMemoryUnitAttribute, string assertTrafficAttribute,
      string assemblyId, string assemblyLevelDotMemoryUnitAttribute)
    {
      Id = id;
      Name = name;
      ParentId = parentId;
      DotMemoryUnitAttribute = dotMemoryUnitAttribute;
      AssertTrafficAttribute = assertTrafficAttribute;
      AssemblyId = assemblyId;
      AssemblyLevelDotMemoryUnitAttribute = assemblyLevelDotMemoryUnitAttribute;
    }

    public string Id { get; }
    public string Name { get; }
    public string ParentId { get; }
    public string DotMemoryUnitAttribute { get; }
    public string AssertTrafficAttribute { get; }
    public string AssemblyId { get; }
    public string AssemblyLevelDotMemoryUnitAttribute { get; }
  }
}
