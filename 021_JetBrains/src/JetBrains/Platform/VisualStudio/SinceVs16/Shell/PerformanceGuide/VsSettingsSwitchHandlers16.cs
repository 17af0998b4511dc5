/*
 * Supplies the Visual Studio 2019 version of the "show empty environment" performance switch and
 * inherits all other switch handlers from the base class. It is registered as a shell component
 * that is activated when a solution loads. The override builds a handler on the Dev16
 * environment-startup setting and supplies a formatter that turns stored option numbers into
 * display text.
 */
using JetBrains.Application;
using JetBrains.Application.Parts;
using JetBrains.Application.PerformanceGuide;
using JetBrains.Lifetimes;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.Shell;
using JetBrains.Platform.VisualStudio.SinceVs10.Shell.PerformanceGuide;
using JetBrains.Platform.VisualStudio.SinceVs14.Shell.PerformanceGuide;
using JetBrains.Platform.VisualStudio.SinceVs15.Shell.PerformanceGuide;
using JetBrains.Util;
using JetBrains.Util.DevEnv;
using JetBrains.Util.Special;

namespace JetBrains.Platform.VisualStudio.SinceVs16.Shell.PerformanceGuide
{
    [ShellComponent(Instantiation.FixedPriorityActivateOnSolutionLoad)]
    public class VsSettingsSwitchHandlers16: VsSettingsSwitchHandlers15
    {
        public VsSettingsSwitchHandlers16(Lifetime lifetime,
            IVsToolsOptionsMonitorInterop vsToolsOptionsMonitor,
            ILogger logger,
            IVsEnvironmentInformation vsEnvironmentInformation,
            VsSwitchHandlerFactory handlerFactory)
            : base(lifetime, vsToolsOptionsMonitor, logger, vsEnvironmentInformation, handlerFactory)
        {
        }

        protected override IPerformanceSwitchHandler CreateShowEmptyEnvironment(string startPageOnEnvironmentStatupId,
            VsSwitchHandlerFactory factory)
        {
            // The factory must actually be a VsSwitchHandlerFactory14; any other factory type
            // makes this cast throw InvalidCastException.
            return ((VsSwitchHandlerFactory14) factory).CreateHandler(
                "StartPage-OnEnvironmentStatup",
                VsSettingsSwitchHandlers.Infos.EmptyEnvironment,
                "Environment Startup",
                "Microsoft.VisualStudio.IDE.OnEnvironmentStartup_Dev16",
                option: 10 /* 10- open empty, 11- open most recent, 13- open start window, 12 doesn't exist */, 
                optionsToString: option =>
                {
                    // Values outside the three known cases go to the default branch, so an option
                    // of 12 is shown as "Unknown value: 12".
                    switch (option)
                    {
                        case 11: return "Open Most recent solution";
                        case 10: return "Open empty environment";
                        case 13: return "Open Start window";
                        default: return $"Unknown value: {option}";
                    }
                },
                vsShowRelaunchPromp: true);
        }
    }
}
