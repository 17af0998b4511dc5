// Stand-in for the coverage tool's description of the product in its host, which the host's about box shows (the about
// box is the host's, not rebuilt): the images of the box, none of its own.
using System.Windows.Media;
using JetBrains.Application.BuildScript.Application;
using JetBrains.Application.Environment;
using JetBrains.Lifetimes;
using JetBrains.Util;

namespace JetBrains.dotCover.Shared.ProductInfo
{
  public abstract class DotCoverHostProductInfo
  {
    protected DotCoverHostProductInfo(Lifetime lifetime, HostInfo hostInfo, ApplicationPackages applicationPackages, ILogger logger)
    {
    }

    public virtual ImageSource ProductAboutBoxImage => null;

    public virtual ImageSource ProductAboutBoxImageHighDpi => null;
  }
}
