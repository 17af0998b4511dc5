// Stand-in for the memory unit-testing framework's settings of a running test, which the client sends the server:
// the scopes of the test and where its assembly is.
using System;

namespace JetBrains.dotMemoryUnit.Interface
{
  [Serializable]
  public class DotMemoryUnitSettings
  {
    public DotMemoryUnitSettings(ScopeSettings assemblyScope, ScopeSettings typeScope, ScopeSettings methodScope, string testAssemblyFullPath)
    {
      AssemblyScope = assemblyScope;
      TypeScope = typeScope;
      MethodScope = methodScope;
      TestAssemblyFullPath = testAssemblyFullPath;
    }

    public ScopeSettings AssemblyScope { get; private set; }

    public ScopeSettings TypeScope { get; private set; }

    public ScopeSettings MethodScope { get; private set; }

    public string TestAssemblyFullPath { get; private set; }
  }
}
