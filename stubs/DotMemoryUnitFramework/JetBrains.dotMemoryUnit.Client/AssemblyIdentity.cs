// Stand-in for the memory unit-testing framework's identity of an assembly of the profiled program: its name and
// version.
using System;

namespace JetBrains.dotMemoryUnit.Client
{
  [Serializable]
  public class AssemblyIdentity
  {
    public AssemblyIdentity(string name, Version version)
    {
      Name = name;
      Version = version;
    }

    public string Name { get; }

    public Version Version { get; }
  }
}
