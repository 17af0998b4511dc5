/*
 * Reads once whether the KeepIntermediateData command-line switch was given and exposes the result
 * as the coverage host controller debug option, hiding the default implementation.
 */
using JetBrains.Application.Hosting;
using JetBrains.dotCover.Ide.Core.UnitTesting.Model.Interface.HostProvider;
using JetBrains.Util;
using JetBrains.Application.Components;
using JetBrains.ProjectModel;

namespace JetBrains.dotCover.Vs.Core.UnitTesting.Model;

/// <summary>
/// The attribute registers the switch name so the product command line recognises it.
/// </summary>
[CommandLineSwitch(Name)]
internal class KeepIntermediateDataCommandLineKey
{
  public const string Name = "KeepIntermediateData";
}

[SolutionComponent]
public class VsCoverageHostControllerDebugModeOptions : ICoverageHostControllerDebugModeOptions, IHideImplementation<DefaultCoverageHostControllerDebugModeOptions>
{
  public VsCoverageHostControllerDebugModeOptions(IProductCommandLine productCommandLine, ILogger logger)
  {
    // The value is fixed when the component is built, so later command-line changes are not seen.
    KeepIntermediateData = productCommandLine.IsKeyDefined(KeepIntermediateDataCommandLineKey.Name);
    if (KeepIntermediateData)
      logger.Info("{0} flag enabled", KeepIntermediateDataCommandLineKey.Name);
  }

  public bool KeepIntermediateData { get; }
}
