// Stand-in for the IDE integration's mark of a command or menu of Visual Studio's command table (VSCT) by its id in
// its command set.
using System;

namespace JetBrains.VsIntegration.Shell.Actions.Commands
{
  [AttributeUsage(AttributeTargets.Class)]
  public sealed class VsctIDSymbolAttribute : Attribute
  {
    public VsctIDSymbolAttribute(int id)
    {
      Id = id;
    }

    public int Id { get; }
  }
}
