using System.Collections.Generic;
using zaldaNia.Canvas.Input;

namespace zaldaNia.jalsaTro.UI.Model
{
  /// <summary>
  /// The handles of a port, as its lookup hands them out: the port's own handle, if its lookup gives one.
  /// </summary>
  internal sealed class PortLookupResult : IHandleSource
  {
    private readonly IPort port;

    internal PortLookupResult(IPort port)
    {
      this.port = port;
    }

    public ICollection<IHandle> GetHandles(IInputModeContext inputModeContext)
    {
      var handles = new List<IHandle>();
      var handle = port.Lookup(typeof(IHandle)) as IHandle;
      if (handle != null) handles.Add(handle);
      return handles;
    }
  }
}
