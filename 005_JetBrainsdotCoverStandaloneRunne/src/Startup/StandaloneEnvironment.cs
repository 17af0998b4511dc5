/*
 * Wires the standalone runner into the application environment through several components. These
 * are product info with about-box images, the licensed entity this runner presents, a logger
 * component built with a null argument, zone activators, the license check policy and the startup
 * splash screen. The license policy and the licensed entity work as a pair: a license result
 * counts as valid only when one of its allowed entities is a StandaloneRunnerLicensedEntity. The
 * program shows the splash screen before its message loop starts, and a dispatcher callback closes
 * it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.BuildScript;
using JetBrains.Application.BuildScript.Application;
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Application.Components;
using JetBrains.Application.Environment;
using JetBrains.Application.Environment.Components;
using JetBrains.Application.License2;
using JetBrains.Application.Shell;
using JetBrains.Application.UI.License.License2;
using JetBrains.dotCover.ClientCore.Workspaces;
using JetBrains.dotCover.Interactive.Presentation;
using JetBrains.dotCover.Interactive.Presentation.InternalToolkit;
using JetBrains.dotCover.Shared;
using JetBrains.dotCover.Shared.License;
using JetBrains.dotCover.Shared.ProductInfo;
using JetBrains.dotCover.Workspace.Project.BuildScript.Application.Zones;
using JetBrains.Lifetimes;
using JetBrains.Profiler.History.Zones;
using JetBrains.Standalone.Shell.License;
using JetBrains.Util;
using JetBrains.Util.Logging;

namespace JetBrains.dotCover.StandaloneRunner.Startup
{
  [EnvironmentComponent]
  internal class StandaloneRunnerHostProductInfo : DotCoverHostProductInfo
  {
    /// <summary>
    /// Both images load lazily, so no BitmapImage is created until the matching property is first
    /// read.
    /// </summary>
    private readonly Lazy<ImageSource> myProductAboutBoxImage, myProductAboutBoxImageHighDpi;
    

    public StandaloneRunnerHostProductInfo(Lifetime lifetime, HostInfo hostInfo, ApplicationPackages apppkgs, ILogger logger)
      : base(lifetime, hostInfo, apppkgs, logger)
    {
      {
        string baseResourcesUri = $"pack://application:,,,/{Assembly.GetExecutingAssembly().GetName().Name};component/Resources/{(GlobalDefines.IsEap ? "eap" : "rtm")}/";
        myProductAboutBoxImage = new Lazy<ImageSource>(() => new BitmapImage(new Uri(baseResourcesUri + "splash.png")));
        myProductAboutBoxImageHighDpi = new Lazy<ImageSource>(() => new BitmapImage(new Uri(baseResourcesUri + "splash@2x.png")));
      }
    }

    public override ImageSource ProductAboutBoxImage => myProductAboutBoxImage.Value;

    public override ImageSource ProductAboutBoxImageHighDpi => myProductAboutBoxImageHighDpi.Value;
  }

  [EnvironmentComponent]
  internal class StandaloneRunnerLicensedEntity : DotCoverLicensedEntity
  {
    [NotNull] private readonly string myProductGuid;

    public StandaloneRunnerLicensedEntity([NotNull] ApplicationPackages applicationPackages, [NotNull] ILogger logger)
      : base(false)
    {
      if (applicationPackages == null) throw new ArgumentNullException(nameof(applicationPackages));
      if (logger == null) throw new ArgumentNullException(nameof(logger));

      // The GUID is derived from the application package that contains this assembly; the lookup
      // gets an error handler built from the logger.
      myProductGuid = CreateProductGuid(applicationPackages.FindPackageWithAssembly(GetType().Assembly, OnError.LogAlgorithmError(logger)));
    }

    public override string ProductGuid => myProductGuid;
    /// <summary>
    /// Always reports the Limited evaluation mode.
    /// </summary>
    public override EvaluationUsageMode Mode => EvaluationUsageMode.Limited;

    /// <summary>
    /// Returns a new single-element array on each read.
    /// </summary>
    public override IEnumerable<string> Signatures => new[]
    {
      "JEL7yWCHWQSLpsrFFutNJHXkcTd/YZu2"
    };
  }

  [EnvironmentComponent]
  internal class MockApplyCommandLineKeysToLogger : ApplyCommandLineKeysToLogger
  {
    /// <summary>
    /// Passes null as the base constructor's only argument; with no parameters of its own, this
    /// component needs nothing injected.
    /// </summary>
    public MockApplyCommandLineKeysToLogger() : base(null)
    {
    }
  }

  [ZoneActivator]
  internal class StandaloneRunnerZonesActivator : IActivate<IDotCoverProductZone>,
  IActivate<IDotCoverInteractiveUIZone>,
  IActivate<IDotCoverExternalWorkspaceZone>, IActivate<IHistoryProfilerZone>,
  IActivatorDependsOn<IDotCoverProductZone>
  {
    /// <summary>
    /// Returns true with no condition, so this activator is enabled wherever it is found.
    /// </summary>
    public bool ActivatorEnabled()
    {
      return true;
    }
  }

  [ZoneActivator]
  internal class StandaloneRunnerInternalModeZonesActivator : IActivate<IDotCoverInternalToolkitZone>
  {
    private readonly InternalModeProductZoneActivator myInternalModeProductZoneActivator;


    public StandaloneRunnerInternalModeZonesActivator(InternalModeProductZoneActivator internalModeProductZoneActivator)
    {
      myInternalModeProductZoneActivator = internalModeProductZoneActivator;
    }

    public bool ActivatorEnabled()
    {
      // Delegates to the internal-mode activator through its IActivate<IInternalVisibilityZone>
      // implementation, so the internal toolkit zone follows whatever that activator decides for
      // internal visibility.
      return ((IActivate<IInternalVisibilityZone>) myInternalModeProductZoneActivator).ActivatorEnabled();
    }
  }

  [ShellComponent]
  internal class StandaloneRunnerLicenseCheckPolicy : ILicenseCheckPolicy, IHideImplementation<StandaloneLicenseCheckPolicy>
  {
    #region Implementation of ILicenseCheckPolicy

    /// <summary>
    /// Both policy answers negate the same check. An unlicensed result both shows the license
    /// dialog and asks the shell to shut down; a licensed one does neither.
    /// </summary>
    public bool DoShowLicenseDialog(LicenseViewModel model)
    {
      return !IsDotCoverLicensed(model);
    }

    public bool DoShutdownShell(LicenseViewModel model)
    {
      return !IsDotCoverLicensed(model);
    }

    #endregion

    private static bool IsDotCoverLicensed([NotNull] ILicenseCheckResult licenseCheckResult)
    {
      // Reads the current value of AllowedEntities. With an empty set, Any gives false, so the
      // dialog is shown and shutdown is requested.
      return licenseCheckResult.AllowedEntities.Value.Any(entity => entity is StandaloneRunnerLicensedEntity);
    }
  }

  internal class StandaloneRunnerSplashScreen : SplashScreen
  {
    /// <summary>
    /// The constructor is private, so instances come only from Show. The relative resource path
    /// picks the eap or rtm folder, the same choice as the about-box images.
    /// </summary>
    private StandaloneRunnerSplashScreen()
      : base(@"Resources\" + (GlobalDefines.IsEap ? "eap" : "rtm") + @"\splash.png")
    { }

    public static void Show()
    {
      var splash = new StandaloneRunnerSplashScreen();
      // Passing false turns off automatic closing, so the window stays open until
      // CloseSplashScreen runs.
      splash.Show(false);
      // Queued at Loaded priority on the current thread's dispatcher, so the close runs only after
      // that dispatcher starts pumping, which in the program is after the host's message loop
      // begins.
      Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action<SplashScreen>(CloseSplashScreen), splash);
    }

    private static void CloseSplashScreen(SplashScreen splash)
    {
      try
      {
        // Fades out over 0.3 seconds. If that throws, a second Close with zero duration is tried,
        // and Logger.CatchSilent swallows any exception from it.
        splash.Close(TimeSpan.FromSeconds(0.3));
      }
      catch
      {
        Logger.CatchSilent(() => splash.Close(TimeSpan.Zero));
      }
    }
  }
}
