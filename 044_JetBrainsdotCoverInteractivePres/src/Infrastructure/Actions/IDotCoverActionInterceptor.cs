using JetBrains.Common.Util.Shell.Actions;

namespace JetBrains.dotCover.Interactive.Presentation.Infrastructure.Actions
{
  /// <summary>
  /// Told of each coverage action before it runs (see InterceptableDotCoverAction); the shell's container holds them.
  /// </summary>
  public interface IDotCoverActionInterceptor : IActionInterceptor
  {
  }
}
