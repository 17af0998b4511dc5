/*
 * Provides an empty abstract base that fixes InterceptableAction's interceptor type to
 * IDotCoverActionInterceptor, so derived actions share that interceptor type.
 */
using JetBrains.Common.Util.Shell.Actions;

namespace JetBrains.dotCover.Interactive.Presentation.Infrastructure.Actions
{
  public abstract class InterceptableDotCoverAction : InterceptableAction<IDotCoverActionInterceptor>
  {
  }
}
