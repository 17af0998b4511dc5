// Stand-in for the web engine's change of the tree of endpoints, told through the change manager.
namespace JetBrains.MelbeTra.Feature.Services.Web.AspRouteTemplates.EndpointsProvider
{
  public class EndpointsTreeChange
  {
  }
}
