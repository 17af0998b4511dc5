// Stand-in for the IDE integration's Visual Studio command id of an action (the integration's base layers, not
// rebuilt): the command set's guid and the command's number.
using System;
using System.ComponentModel.Design;

namespace JetBrains.VsIntegration.Shell.Actions.Revised
{
  public readonly struct VsCommandId
  {
    public VsCommandId(Guid guid, int id)
    {
      Guid = guid;
      Id = id;
    }

    public Guid Guid { get; }

    public int Id { get; }

    public static explicit operator CommandID(VsCommandId id) => new CommandID(id.Guid, id.Id);
  }
}
