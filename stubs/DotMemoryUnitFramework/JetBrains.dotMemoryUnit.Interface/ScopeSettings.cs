// Stand-in for the memory unit-testing framework's settings of one scope of a test (its assembly, class or method):
// the scope's name and its attribute, if any.
using System;

namespace JetBrains.dotMemoryUnit.Interface
{
  [Serializable]
  public class ScopeSettings
  {
    public ScopeSettings(string name, DotMemoryUnitAttribute attribute)
    {
      Name = name;
      Attribute = attribute;
    }

    public string Name { get; private set; }

    public DotMemoryUnitAttribute Attribute { get; private set; }

    public override string ToString() => $"{Name}: {Attribute}";
  }
}
