using System.Collections.Generic;
using zaldaNia.Canvas.Input;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Input
{
  /// <summary>
  /// An implementation of <see cref="IHandleSource"/> that provides
  /// the handles of the ports of a port owner.
  /// </summary>
  /// <remarks>
  /// The handle of each port is retrieved from the port's lookup.
  /// </remarks>
  public class PortOwnerHandleProvider : IHandleSource
  {
    /// <summary>
    /// The owner that contains the ports that this instance provides the handles for.
    /// </summary>
    protected readonly IPortOwner portOwner;

    /// <summary>
    /// Initializes a new instance that provides handles for the given <paramref name="portOwner" />.
    /// </summary>
    /// <param name="portOwner">The owner that contains the ports to provide handles for.</param>
    public PortOwnerHandleProvider(IPortOwner portOwner)
    {
      this.portOwner = portOwner;
    }

    #region IHandleSource Members
    /// <summary>
    /// Returns the handles of the ports in <see cref="PortOwnerHandleProvider.portOwner" />.
    /// </summary>
    /// <remarks>
    /// The standard implementation calls <see cref="LookupPortHandle"/>
    /// for each port in <see cref="PortOwnerHandleProvider.portOwner" /> and skips <see langword="null"/> results.
    /// </remarks>
    /// <param name="inputModeContext">The context for which the handles need to be available.</param>
    public ICollection<IHandle> GetHandles(IInputModeContext inputModeContext)
    {
      List<IHandle> result = new List<IHandle>();
      // Ports whose lookup yields no IHandle are left out, so the result may be empty or shorter
      // than the port count.
      foreach (var port in portOwner.Ports)
      {
        IHandle handle = LookupPortHandle(port);
        if (handle != null) 
        {
          result.Add(handle);
        }
      }
      return result;
    }

    /// <summary>
    /// Returns an <see cref="IHandle"/> for the given port.
    /// </summary>
    /// <remarks>
    /// This method is called by the <see cref="GetHandles"/> implementation.
    /// </remarks>
    /// <param name="port">The port to return an <see cref="IHandle"/> for.</param>
    protected virtual IHandle LookupPortHandle(IPort port)
    {
      // A lookup result that is not an IHandle is treated like a missing one and becomes null.
      return port.Lookup(typeof(IHandle)) as IHandle;
    }
    #endregion
  }
}
