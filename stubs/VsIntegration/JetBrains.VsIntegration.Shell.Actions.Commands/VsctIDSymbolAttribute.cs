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

    /// <summary>An id of the kind given (one relative to the guid symbol of its parent, say).</summary>
    public VsctIDSymbolAttribute(int id, JetBrains.VsIntegration.Shell.Actions.Revised.Menu.VsctIDSymbolType type) : this(id)
    {
      Type = type;
    }

    public int Id { get; }

    public JetBrains.VsIntegration.Shell.Actions.Revised.Menu.VsctIDSymbolType Type { get; }
  }
}
