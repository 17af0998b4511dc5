/*
 * Handler signature for port location changes; it passes the port and its previous parameter.
 */
namespace zaldaNia.jalsaTro.UI.Model {
  public delegate void PortLocationChangedHandler(IPort port, IPortLocationModelParameter oldParameter);
}
