// Stand-in for the protocol framework's node of a model: it reaches the protocol it is bound to.
namespace JetBrains.Platform.RdFramework
{
  public interface IRdDynamic
  {
    IProtocol Protocol { get; }
  }
}
