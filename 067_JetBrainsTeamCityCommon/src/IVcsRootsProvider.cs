/*
 * Returns a non-null sequence of VCS root URIs and reports the work through a progress indicator.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using JetBrains.Application.Progress;

namespace JetBrains.TeamCity.Common {

  public interface IVcsRootsProvider {
    [NotNull] IEnumerable<string> GetRootUris([NotNull] IProgressIndicator progress);
  }
}
