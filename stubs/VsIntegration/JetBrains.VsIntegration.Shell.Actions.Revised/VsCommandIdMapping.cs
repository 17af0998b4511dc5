// Stand-in for the IDE integration's mapping of actions to the Visual Studio command ids that the package's command
// table gives them (the integration's base layers, not rebuilt): kept by action id, as the package registers them.
using System;
using System.Collections.Generic;

namespace JetBrains.VsIntegration.Shell.Actions.Revised
{
  public class VsCommandIdMapping
  {
    private readonly Dictionary<string, VsCommandId> myIds = new Dictionary<string, VsCommandId>();

    public void Add(string actionId, Guid guid, int id) => myIds[actionId] = new VsCommandId(guid, id);

    /// <summary>Null for an action that the command table does not hold.</summary>
    public VsCommandId? TryGetCommandId(string actionId) => myIds.TryGetValue(actionId, out var id) ? id : (VsCommandId?) null;
  }
}
