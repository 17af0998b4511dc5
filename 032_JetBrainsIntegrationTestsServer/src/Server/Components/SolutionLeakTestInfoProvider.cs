/*
 * Supplies diagnostic data for solution leak reports: the name and method of the test currently
 * running on the integration test server, plus a formatted stack trace.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.ExceptionReport;
using JetBrains.DataFlow;
using JetBrains.Platform.Test.Integration.FrameworkCommon.Server;
using JetBrains.Util;

namespace JetBrains.IntegrationTestsServer.Server.Components
{
  [ShellComponent]
  public class SolutionLeakTestInfoProvider : ISolutionLeakDataProvider
  {
    private readonly IIntegrationTestsServer myServer;

    public SolutionLeakTestInfoProvider([NotNull] IIntegrationTestsServer server)
    {
      if (server == null) throw new ArgumentNullException(nameof(server));
      myServer = server;
    }

    public IEnumerable<Pair<string, object>> GetData()
    {
      // A new list is built on every call, so the test name and stack trace describe the moment
      // GetData runs, not the moment this component was created.
      return new List<Pair<string, object>>
        {
          new Pair<string, object>("TestName", myServer.GetRunningTestName()), 
          new Pair<string, object>("TestMethod", myServer.GetRunningTestMethod()), 
          new Pair<string, object>("StackTrace", StackTraceUtil.CaptureAndFormatStackTrace(false))
        };
    }
  }
}
