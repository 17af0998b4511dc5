namespace zaldaNia.jalsaTro.UI.Model
{
  public sealed partial class ServiceRegistry
  {
    /// <summary>The GraphML handler of a graph control that neither it nor its graph provides.</summary>
    public System.Func<zaldaNia.jalsaTro.GraphML.GraphMLIOHandler> GetGraphMLIOHandlerFactory()
    {
      return () => new zaldaNia.jalsaTro.GraphML.GraphMLIOHandler();
    }
  }
}
