/*
 * Declares an empty top-level options page whose id is the parent of the Feedback, Web Proxy
 * Settings and General pages.
 */
using JetBrains.Application.UI.Options.OptionsDialog;

namespace JetBrains.dotCover.StandaloneRunner.Backend.Options
{
  [DotCoverOptionsPage(PageId, "Environment", null, Sequence = 0)]
  internal class DotCoverEnvironmentOptionsPage : AEmptyOptionsPage
  {
    internal const string PageId = "StandaloneEnvironment";
  }
}
