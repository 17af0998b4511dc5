/*
 * Opens the coverage controller window when a profiling session is about to start.
 * BeforeProfilingStarted creates a controller lifetime separate from the profiler lifetime and
 * queues its termination on the dispatcher for when the profiler lifetime ends. It then builds a
 * connections manager on the dispatcher thread and shows the WPF controller bound to that
 * lifetime. The window icon is loaded once from an embedded resource.
 */
using System.ComponentModel;
using System.Reflection;
using System.Windows.Media;
using JetBrains.Annotations;
using JetBrains.Application.Threading;
using JetBrains.ProfilingInstance;
using JetBrains.Profiler.InternalLauncher.InternalLauncher;
using JetBrains.Profiler.ProfilingSessions.Sessions;

namespace JetBrains.dotCover.Interactive.Presentation.ProfilerLauncher.Controller
{
    internal class CoverageControllerStarter : ICustomProfilingViewer
    {
        [NotNull] private readonly InternalLauncherUiFactory myInternalLauncherUiFactory;
        [NotNull] private readonly IThreading myThreading;

        /// <summary>
        /// Static, so the resource is read once for the type, not per instance.
        /// </summary>
        [NotNull] private static readonly ImageSource ourControllerIcon = GetControllerIcon();

        public CoverageControllerStarter([NotNull] InternalLauncherUiFactory internalLauncherUiFactory, [NotNull] IThreading threading)
        {
            myInternalLauncherUiFactory = internalLauncherUiFactory;
            myThreading = threading;
        }

        public void BeforeProfilingStarted(JetBrains.Lifetimes.Lifetime profilerLifetime, JetBrains.Profiler.Profile.IHostProfileSubscription hostProfileSubscription)
        {
            // Rooted in Eternal, not in profilerLifetime, so its end comes only from the
            // termination queued below.
            var controllerLifetimeDefinition = JetBrains.Lifetimes.Lifetime.Define(JetBrains.Lifetimes.Lifetime.Eternal);

            // BeginInvoke only queues the termination, so ending the profiler lifetime doesn't
            // wait on the UI thread.
            profilerLifetime.AddAction(
                () => myThreading.Dispatcher.BeginInvoke("CoverageControllerStarter.TerminateLifetime", controllerLifetimeDefinition.Terminate));

            // Invoke waits for the delegate, so the controller is shown before this method
            // returns.
            myThreading.Dispatcher.Invoke("CoverageControllerStarter.ShowController", () =>
                {
                    var connectionsManager = new ConnectionsManager(controllerLifetimeDefinition.Lifetime, myThreading, hostProfileSubscription);

                    var controller = myInternalLauncherUiFactory.GetWpfUiController("Coverage Controller", ourControllerIcon, CoverageControllerNamingProvider.Instance);

                    controller.Show(controllerLifetimeDefinition.Lifetime, connectionsManager, hostProfileSubscription, new ProfileInstanceOptions(),
                        new LogKeeper());
                });
        }

        private static ImageSource GetControllerIcon()
        {
            var assembly = Assembly.GetExecutingAssembly();
            // The resource name is the assembly's simple name followed by
            // .Resources.ControllerIcon.ico. For example, an assembly named Foo gives
            // Foo.Resources.ControllerIcon.ico.
            using (var stream = assembly.GetManifestResourceStream($"{assembly.GetName().Name}.Resources.ControllerIcon.ico"))
                return (ImageSource) TypeDescriptor.GetConverter(typeof(ImageSource)).ConvertFrom(stream);
        }
    }
}
