// Stand-in for the platform's maker of assembly names.
using System;

namespace JetBrains.Metadata.Utils
{
  public static class AssemblyNameInfoFactory
  {
    public static AssemblyNameInfo Create(string name, Version version) => new AssemblyNameInfo(name, version);
  }
}
