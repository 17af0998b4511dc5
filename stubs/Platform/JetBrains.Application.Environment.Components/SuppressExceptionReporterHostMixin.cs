// Stand-in for the platform's mixin of a host that reports no exceptions (as tests run it).
namespace JetBrains.Application.Environment.Components
{
  public sealed class SuppressExceptionReporterHostMixin : ExceptionReporterHostMixinBase
  {
  }
}
