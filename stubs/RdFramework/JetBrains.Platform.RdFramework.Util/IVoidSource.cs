// Stand-in for the protocol framework's source of events that carry no value.
namespace JetBrains.Platform.RdFramework.Util
{
  public interface IVoidSource : IVoidSink
  {
    void Fire();
  }
}
