// A handler of an action that intercepts the IDE's own text control action, and may ask that the IDE's command be
// suppressed while the handler stands.
namespace JetBrains.Platform.VisualStudio.Protocol.Common.Alter
{
  public interface IAlterInterceptHandler
  {
    bool AlterSuppress { get; }
  }
}
