using zaldaNia.Canvas.Input;

namespace zaldaNia.jalsaTro.UI.Input {
  /// <summary>
  /// A simple handle provider that collects the <see cref="IHandle"/> instances
  /// found in the lookup of the ports of a given port owner.
  /// </summary>
  public class PortOwnerHandleProvider : IHandleSource {
    protected readonly Model.IPortOwner portOwner;

    /// <summary>
    /// Initializes a new instance of the <see cref="PortOwnerHandleProvider"/> class for the given port owner.
    /// </summary>
    /// <param name="portOwner">The port owner.</param>
    public PortOwnerHandleProvider(Model.IPortOwner portOwner) {
      this.portOwner = portOwner;
    }

    /// <summary>
    /// Creates a <see cref="System.Collections.Generic.List{T}"/> of <see cref="IHandle"/> instances for every port of the owner.
    /// </summary>
    /// <param name="inputModeContext">The context.</param>
    /// <returns>A list of the handles found for the ports.</returns>
    public System.Collections.Generic.ICollection<IHandle> GetHandles(
      IInputModeContext inputModeContext) {
      System.Collections.Generic.List<IHandle> handles = new System.Collections.Generic.List<IHandle>();

      // Ports whose lookup gives no handle are left out, so the result may be shorter than the
      // port collection or empty.
      foreach (Model.hisda candidate in  portOwner.Ports) {
        IHandle handle = CreatePortHandle(candidate);
        if(handle == null) {
          continue;
        }

        handles.Add(handle);
      }
      return handles;
    }

    /// <summary>
    /// Try to lookup a handle for the given port.
    /// </summary>
    /// <param name="port">The port to handle.</param>
    /// <returns>The <see cref="IHandle"/> found for the given port. May be <c>null</c>.</returns>
    /// <remarks>
    /// This implementation queries the port's lookup
    /// with the <see cref="IHandle"/> type as lookup
    /// parameter.<br/>
    /// Overwrite for custom behaviors.
    /// </remarks>
    protected virtual IHandle CreatePortHandle(Model.hisda port) {
      return port.Lookup(typeof(IHandle)) as IHandle;
    }
  }
}
