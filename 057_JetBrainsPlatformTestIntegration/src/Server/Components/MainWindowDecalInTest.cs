/*
 * Paints a mostly transparent colored decal over the main window to show test state. Callers may
 * set CurrentStateFreeThreaded from any thread. Each value is forwarded, deferred, through the
 * dispatcher of the constructing thread into a second property bound to that thread. Changes to
 * that second property set the decal color via StateToColor. The constructor therefore has to run
 * on the thread whose dispatcher should apply the updates.
 */
using System;
using System.Drawing;

using JetBrains.Annotations;
using JetBrains.Application.Interop.NativeHook;
using JetBrains.Application.StdApplicationUI;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.Threading;
using JetBrains.Util;
using JetBrains.Util.Logging;

namespace JetBrains.Platform.Test.Integration.FrameworkCommon.Server.Components
{
  public class MainWindowDecalInTest
  {
    /// <summary>
    /// Flags may combine: 3 means busy with errors, and 0, which has no named member, means idle
    /// without errors.
    /// </summary>
    [Flags]
    public enum States
    {
      IsBusy = 1,
      IsWithErrors = 2,
    }
    
    /// <summary>
    /// All four colors use low alpha values (32 of 255, or 48 for busy with errors), so the decal
    /// is mostly transparent.
    /// </summary>
    private static readonly Color DecalColorBusy = Color.FromArgb(32, 255, 255, 0);
    private static readonly Color DecalColorBusyHadErrors = Color.FromArgb(48, 255, 0, 0);
    private static readonly Color DecalColorIdle = Color.FromArgb(32, 175, 255, 0);
    private static readonly Color DecalColorIdleHadErrors = Color.FromArgb(32, 255, 160, 0);

    public readonly IProperty<States> CurrentStateFreeThreaded;

    public MainWindowDecalInTest(
      [NotNull] Lifetime lifetime,
      [NotNull] IMainWindow mainwin,
      [NotNull] IWindowsHookManager hookman)
    {
      if (mainwin == null) throw new ArgumentNullException("mainwin");
      if (hookman == null) throw new ArgumentNullException("hookman");

      CurrentStateFreeThreaded = new Property<States>(lifetime, "CurrentStateFreeThreaded");
      var currentStateGui = new Property<States>(lifetime, "CurrentStateGui").EnsureThisThread(lifetime);
      CurrentStateFreeThreaded.FlowDeferredInto(lifetime, JetDispatcher.CurrentDispatcher, currentStateGui);

      var decal = new MainWindowDecal(lifetime, mainwin.GetPrimaryWindow(), hookman);
      currentStateGui.Change.Advise_HasNew(
        lifetime, 
        args => decal.DecalColor = StateToColor(args.New));
    }

    private static Color StateToColor(States states)
    {
      switch (states)
      {
        case 0:
          return DecalColorIdle;
        case States.IsBusy:
          return DecalColorBusy;
        case States.IsWithErrors:
          return DecalColorIdleHadErrors;
        case States.IsBusy | States.IsWithErrors:
          return DecalColorBusyHadErrors;
        // Reached only by bits outside the two flags, such as 4; it logs an error and falls back
        // to the idle-with-errors color.
        default:
          Logger.GetLogger<MainWindowDecalInTest>().Error("Unexpected decal state {0}.", states);
          return DecalColorIdleHadErrors;
      }
    }
  }
}
