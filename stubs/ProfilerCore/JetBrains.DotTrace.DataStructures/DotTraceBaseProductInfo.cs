// Stand-in for the profiling products' description of a product to its host (its name and icon); the host program
// that shows them is not rebuilt.
using System.Drawing;
using JetBrains.Application.BuildScript.Application;
using JetBrains.Application.Environment;
using JetBrains.Lifetimes;
using JetBrains.Util;

namespace JetBrains.DotTrace.DataStructures
{
  public abstract class DotTraceBaseProductInfo
  {
    protected DotTraceBaseProductInfo(Lifetime lifetime, HostInfo hostInfo, ApplicationPackages applicationPackages, ILogger logger)
    {
    }

    public abstract string ProductPresentableName { get; }

    public abstract Icon ProductIcon { get; }
  }
}
