/*
 * Picks the run settings file for a test run, trying in order the project file, then one of three
 * sources chosen by settings: a recursive search of the solution folder, the file Visual Studio's
 * Test Window has selected, or a filename stored in settings. The Test Window's user run settings
 * object is fetched once, lazily, from the Visual Studio component model. It is then read through
 * a dynamic wrapper that looks up its members by reflection. Errors on the Visual Studio path are
 * logged and give null rather than propagating.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Dynamic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using Microsoft.VisualStudio.ComponentModelHost;
using JetBrains.Annotations;
using JetBrains.Application.Components;
using JetBrains.Application.Components.Diagnostics;
using JetBrains.Application.Parts;
using JetBrains.Application.Settings;
using JetBrains.Diagnostics;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;
using JetBrains.MelbeTra.UnitTestFramework.Common.Utils;
using JetBrains.MelbeTra.UnitTestFramework.Execution.TestRunner.RunSettings;
using JetBrains.MelbeTra.UnitTestFramework.Settings;
using JetBrains.MelbeTra.UnitTestProvider.MSTest;
using JetBrains.Util;
using JetBrains.Util.Dotnet.TargetFrameworkIds;
using JetBrains.VsIntegration.Interop;
using JetBrains.VsIntegration.Util;
using Microsoft.CSharp.RuntimeBinder;

namespace JetBrains.MelbeTra.UnitTestProvider.MSTest16
{
    [SolutionComponent(InstantiationEx.LegacyDefault)]
    public class TestWindowRunSettingsFileProvider : RunSettingsFileProviderBase, IHideImplementation<DefaultRunSettingsFileProvider>
    {
        [NotNull] private readonly RawVsServiceProvider myVsServiceProvider;
        /// <summary>
        /// Created on first use of the Test Window path. With the default Lazy mode, an exception
        /// from the factory is cached and rethrown on every later access.
        /// </summary>
        [NotNull] private readonly Lazy<object> myUserRunSettings;
        [NotNull] private readonly ILogger myLogger;

        public TestWindowRunSettingsFileProvider([NotNull] ISolution solution, [NotNull] ISettingsStore settingsStore,
            [NotNull] RawVsServiceProvider vsServiceProvider, [NotNull] ILogger logger)
            : base(solution, settingsStore)
        {
            myVsServiceProvider = vsServiceProvider.NotNull(nameof(vsServiceProvider));
            myUserRunSettings = new Lazy<object>(GetUserRunSettings);
            myLogger = logger.NotNull(nameof(logger));
        }

        /// <summary>
        /// Only one of the three settings-driven sources is used. When auto-detection or the
        /// metadata option is on, its result, even null, is final.
        /// </summary>
        protected override string TryGetRunSettingsFilePath(IProject project, TargetFrameworkId targetFrameworkId)
        {
            var filePath = TryGetFromProjectFile(project, targetFrameworkId);
            if (filePath != null)
                return filePath;

            // Without a project, settings are read in the solution's context.
            var dataContext = project == null ? Solution.ToDataContext() : project.ToDataContext();

            var settingsStore = SettingsStore.BindToContextTransient(ContextRange.Smart(dataContext));

            if (settingsStore.GetValue((UnitTestRunnerSettings msps) =>
                msps.AutoDetectRunConfigurationFile))
            {
                // If several files match, the first one enumerated wins. If none match, the result
                // is null.
                return Solution.SolutionDirectory.GetChildFiles("*.runsettings", PathSearchFlags.RecurseIntoSubdirectories).FirstOrDefault()
                    ?.FullPath;
            }

            if (settingsStore.GetValue((MsTestProviderSettings s) => s.UseTestRunConfigFromMetadataFile))
            {
                return TryGetFromFileProvider(settingsStore);
            }

            return TryGetFromSettings(settingsStore);
        }

        [CanBeNull]
        protected virtual string TryGetFromSettings([NotNull] IContextBoundSettingsStore settingStore)
        {
            return settingStore.GetValue((UnitTestRunnerSettings msps) =>
                msps.RunConfigurationFilename);
        }

        [CanBeNull]
        protected virtual string TryGetFromFileProvider([NotNull] IContextBoundSettingsStore settingsStore)
        {
            // Any exception is logged silently and null is returned, so resolving settings doesn't
            // fail the run.
            try
            {
                return GetRunSettingsFile();
            }
            catch (Exception e)
            {
                //non critical
                myLogger.LogExceptionSilently(e);
            }

            return null;
        }

        private object GetUserRunSettings()
        {
            // The interface type is looked up by name in the loaded assemblies. Call.Generic then
            // calls GetFromVs with that type as the generic argument, since it is only known at
            // runtime. If the assembly isn't loaded, this throws, and GetRunSettingsFile catches
            // the error when reading the lazy value.
            var type = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(x => x.GetName().Name == "Microsoft.VisualStudio.TestWindow").GetType("Microsoft.VisualStudio.TestWindow.Controller.IUserRunSettings");
            return Call.Generic<object>(() => GetFromVs<object>(), new[] { type });
        }

        /// <summary>
        /// Lets the settings object be used through dynamic, with member names resolved at runtime,
        /// so this code needs no compile-time reference to the Test Window types.
        /// </summary>
        private class RunSettingWrapper : DynamicObject
        {
            private readonly object myUserRunSettings;
            private readonly ILogger myLogger;

            public RunSettingWrapper(object userRunSettings, ILogger logger)
            {
                myUserRunSettings = userRunSettings;
                myLogger = logger;
            }

            public override bool TryInvokeMember(InvokeMemberBinder binder, object[] args,
                [UnscopedRef] out object result)
            {
                try
                {
                    // The method is looked up by name only. Returning false below makes the
                    // runtime binder throw, and GetRunSettingsFile catches that.
                    result = myUserRunSettings.GetType().GetMethod(binder.Name).Invoke(myUserRunSettings, args);
                    return true;
                }
                catch (Exception e)
                {
                    myLogger.LogExceptionSilently(e);
                    result = null;
                    return false;
                }
            }

            public override bool TryGetMember(GetMemberBinder binder, [UnscopedRef] out object result)
            {
                try
                {
                    result =
                        myUserRunSettings.GetType().GetProperty(binder.Name).GetValue(myUserRunSettings);
                    return true;
                }
                catch (Exception e)
                {
                    myLogger.LogExceptionSilently(e);
                    result = null;
                    return false;
                }
            }
        }

        private string GetRunSettingsFile()
        {
            try
            {
                dynamic settings = new RunSettingWrapper(myUserRunSettings.Value, myLogger);
                // If the property is missing, TryGetMember returns false and the resulting binder
                // exception is handled below.
                string lastRunSettingsFilePath = settings.LastRunSettingsFilePath;

                // A file the user last chose in Visual Studio takes precedence over automatic
                // detection.
                if (!string.IsNullOrEmpty(lastRunSettingsFilePath))
                {
                    return lastRunSettingsFilePath;
                }

                // The dynamic value is converted to bool here. A null result would throw and end
                // in the catch below.
                if (settings.AutomaticallyDetectRunSettings)
                {
                    string solutionRunSettingsPath = settings.GetAndUpdateSolutionRunSettingsFilePath();
                    if (!string.IsNullOrEmpty(solutionRunSettingsPath))
                    {
                        return solutionRunSettingsPath;
                    }
                }

                return null;
            }
            catch (Exception e)
            {
                // Logged as a warning instead of silently, then null is returned.
                myLogger.Warn(e, "Could not get selected .runsettings/.testsettings file from Visual Studio");
            }

            return null;
        }

        private T GetFromVs<T>() where T : class
        {
            // The statistics scope surrounds the component-model lookup. NotNull throws if the
            // component model has no service of type T.
            using (ComponentContainersStatistics.GettingExternalManagedInterface<T>())
                return myVsServiceProvider.Value.GetService<SComponentModel, IComponentModel>()
                    .GetService<T>().NotNull();
        }
    }
}
