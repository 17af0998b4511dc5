// Stand-in for the platform's mixin of a host that reports the exceptions logged (a reporting service, not rebuilt:
// the stand-in's reporter reports nothing).
namespace JetBrains.Application.Environment.Components
{
  public abstract class ExceptionReporterHostMixinBase
  {
  }
}
