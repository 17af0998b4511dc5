// Stand-in for the IDE integration's mark of a command set of Visual Studio's command table (VSCT) by its GUID.
using System;

namespace JetBrains.VsIntegration.Shell.Actions.Commands
{
  [AttributeUsage(AttributeTargets.Class)]
  public sealed class VsctGuidSymbolAttribute : Attribute
  {
    public VsctGuidSymbolAttribute(string guid)
    {
      Guid = new Guid(guid);
    }

    public Guid Guid { get; }
  }
}
