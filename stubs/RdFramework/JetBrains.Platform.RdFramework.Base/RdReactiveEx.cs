// Stand-in for the protocol framework's fixed ids of a model's own members, as the model files call it by its class.
namespace JetBrains.Platform.RdFramework.Base
{
  public static class RdReactiveEx
  {
    /// <summary>Gives the entity a fixed id, the same on both sides.</summary>
    public static T Static<T>(T entity, long id) where T : RdReactiveBase => RdFrameworkEx.Static(entity, id);
  }
}
