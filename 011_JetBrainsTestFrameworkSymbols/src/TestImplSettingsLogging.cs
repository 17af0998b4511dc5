/*
 * Supplies the settings logging component for tests. The constructor wraps the injected logger
 * once in a DelegatingExceptionThrowingLogger, and GetLoggerCore returns that same wrapper each
 * time the base class asks for its logger.
 */
using System;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.Environment.RunsProducts;
using JetBrains.Application.Settings.Logging;
using JetBrains.Application.Threading;
using JetBrains.Lifetimes;
using JetBrains.Util;

namespace JetBrains.TestFramework.Symbols
{
  [ShellComponent]
  public class TestImplSettingsLogging : SettingsLogging
  {
    private readonly IExceptionThrowingLogger myLoggerSystem;

    public TestImplSettingsLogging([NotNull] Lifetime lifetime, [NotNull] ILogger loggerSystem,
                                   [NotNull] IThreading threading, [NotNull] ProductConfigurations config)
      : base(lifetime, loggerSystem, threading, config)
    {
      // This check runs only after the base constructor has already received loggerSystem, so it
      // guards just the wrapper created here.
      if (loggerSystem == null) throw new ArgumentNullException("loggerSystem");
      myLoggerSystem = new DelegatingExceptionThrowingLogger(loggerSystem);
    }

    protected override IExceptionThrowingLogger GetLoggerCore()
    {
      return myLoggerSystem;
    }
  }
}
