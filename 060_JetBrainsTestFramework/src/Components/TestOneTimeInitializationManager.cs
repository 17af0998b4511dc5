/*
 * Shell component that runs one-time initialization from its own constructor, bound to the
 * component's lifetime. It always allows initialization and reports that none is needed, whatever
 * markAsDone says. Check failures are logged silently and not rethrown.
 */
using System;
using System.Collections.Generic;
using JetBrains.Application;
using JetBrains.Application.Environment.Components;
using JetBrains.Application.Shell;
using JetBrains.Application.Hosting;
using JetBrains.Lifetimes;
using JetBrains.Util;
using JetBrains.Util.Logging;

namespace JetBrains.TestFramework.Components
{
    [ShellComponent]
    public class TestOneTimeInitializationManager : OneTimeInitializationManager
    {
        public TestOneTimeInitializationManager(Lifetime lifetime,
            IEnumerable<IOneTimeInitializationHandler> handlers,
            ProductSettingsLocation productSettingsLocation,
            IApplicationHost product,
            IProductCommandLine productCommandLine)
        : base (handlers,
            productSettingsLocation,
            product,
            productCommandLine)
        {
            // The overrides return constants and read no fields, so they give the same answers
            // when they are reached from this constructor.
            OneTimeInitialize(lifetime);
        }

        protected override bool IsOneTimeInitAllowed => true;

        protected override bool IsInitializationNeeded(bool markAsDone) => false;

        protected override void OnCheckFailed(Exception exception)
        {
            // Logs the exception and returns, so a failed check does not stop the shell from
            // starting.
            Logger.LogExceptionSilently(exception);
        }
    }
}
