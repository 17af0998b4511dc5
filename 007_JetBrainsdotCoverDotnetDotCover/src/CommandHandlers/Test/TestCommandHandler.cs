/*
 * Runs "dotnet test" or "vstest" under coverage, driven by a data collector injected into the test
 * run. TryHandle reads dotCover options from XML into a bag. It then starts a measure remote
 * controller and a loopback TCP listener. It writes a runsettings clone that loads the collector
 * with that port, and finally builds and executes the cover command. StartComms must run before
 * ConfigureRunSettings, because the port it opens is written into the run settings. It must also
 * run before CreateCoverCommand, because its controller endpoint becomes the Measure control-kind
 * setting. A background thread turns "start" and "end" commands from the collector into starting
 * measurement and saving the snapshot.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using JetBrains.Common.UnitTesting.ControlKindProviders.RemoteApi.Measure;
using JetBrains.DataFlow;
using JetBrains.dotCover.ConsoleRunner.Backend.Commands;
using JetBrains.dotCover.ConsoleRunner.Backend.Parameters.Bag;
using JetBrains.dotCover.ConsoleRunner.Backend.Parameters.Cover;
using JetBrains.dotCover.ConsoleRunner.Backend.Parameters.Cover.ControlKind;
using JetBrains.dotCover.Core.ProfilerLauncher.Model.Interface;
using JetBrains.dotCover.DotnetDotCover.dotCover;
using JetBrains.Profiler.Configuration.Options;
using Newtonsoft.Json.Linq;

namespace JetBrains.dotCover.DotnetDotCover.CommandHandlers.Test
{
  internal class TestCommandHandler : ICommandHandler
  {
    private readonly DotnetExeHelper myDotnetExeHelper;
    private readonly DotnetDotCoverAssemblyResolver myResolver;
    private readonly DotnetDotCoverCoverCommandFactory myCoverCommandFactory;
    private readonly Lifetime myLifetime;

    public TestCommandHandler(Lifetime lifetime, DotnetExeHelper dotnetExeHelper, DotnetDotCoverAssemblyResolver resolver,
      DotnetDotCoverCoverCommandFactory coverCommandFactory)
    {
      myLifetime = lifetime;
      myDotnetExeHelper = dotnetExeHelper;
      myResolver = resolver;
      myCoverCommandFactory = coverCommandFactory;
    }

    public int Order => 100;
    public bool TryHandle(DotnetDotCoverArgumentsParser parser, CommandExecutionContext context)
    {
      // Case-sensitive match; for any other command it returns false before reading the bag or
      // touching the parser.
      if (!"test".Equals(parser.Command) && !"vstest".Equals(parser.Command))
        return false;

      var bag = DotnetDotCoverXmlParameter.ReadXml(parser.DotCoverArguments, context.PathConverter, context.MessageWriter);

      StartComms(myLifetime, bag, out var dataCollectorPort, out var remoteApiEndpoint);
      ConfigureRunSettings(parser, dataCollectorPort);
      var command = CreateCoverCommand(bag, parser, remoteApiEndpoint);

      // Called after the cover command is built, so every parameter object has been created from
      // the bag before leftovers are reported.
      bag.ReportUnusedParameters(context.MessageWriter);
      command.Execute();
      return true;
    }

    private IConsoleCommand CreateCoverCommand(IParametersBag bag, DotnetDotCoverArgumentsParser parser,
      string remoteApiEndpoint)
    {
      var controlKindParameter = new DotnetTestControlKindParameter(remoteApiEndpoint);

      // dotnet run/test uses one process to spawn many. We need coverage to finish on each process.
      var coreParameter = new CoreParameter(bag,
        new ConstantParameter<string>("1", "FinishProfilingAutomaticallyTimeout"));

      return myCoverCommandFactory.Create(bag, parser, controlKindParameter, coreParameter);
    }

    private void ConfigureRunSettings(DotnetDotCoverArgumentsParser parser, int dataCollectorPort)
    {
      var inProcData = new Dictionary<string, string>()
      {
        {"Hostname", IPAddress.Loopback.ToString()},
        {"Port", dataCollectorPort.ToString()}
      };

      var assemblyPath = myResolver.ResolvePath("JetBrains.Common.UnitTesting.InProcDataCollector");
      var name = System.Reflection.AssemblyName.GetAssemblyName(assemblyPath);
      // The collector type is named by type name plus the display name read from the resolved
      // assembly file, giving an assembly-qualified name.
      var uri = $"JetBrains.Common.UnitTesting.InProcDataCollector.TcpCoverageInProcDataCollector, {name}";
      // parser.RunSettings is replaced by a configured clone that references the collector's path
      // and the host/port data; the lifetime is handed over with it.
      parser.RunSettings = RunSettingsConfigurator.CloneRunsettingsAndConfigure(parser.RunSettings, myLifetime, uri,
        assemblyPath, inProcData);
    }

    private static void StartComms(Lifetime lifetime, IParametersBag bag, out int dataCollectorPort,
      out string remoteApiEndpoint)
    {
      var processFilter = new DotnetProcessFilter(bag);

      // The controller's process filter comes from the bag, and its connection string becomes the
      // endpoint used by the Measure control kind.
      var measureRemoteController = new MeasureRemoteController(lifetime, null, false, null, processFilter.Filter);
      remoteApiEndpoint = measureRemoteController.ConnectionString;

      // We need a port, so we just find one
      var listener = new TcpListener(IPAddress.Loopback, 0);
      listener.Start();
      dataCollectorPort = ((IPEndPoint)listener.LocalEndpoint).Port;

      // Background thread to signal when to start and end profiling.
      var thread = new Thread(() =>
      {
        // Only one client is accepted; the listener is stopped right away, so later connections
        // are refused.
        var tcpClient = listener.AcceptTcpClient();
        listener.Stop();
        var sr = new StreamReader(tcpClient.GetStream());
        var sw = new StreamWriter(tcpClient.GetStream()) {AutoFlush = true};

        var finished = false;
        // Exits on lifetime termination (checked only between messages), after an "end" command,
        // or when ReadLine returns null at end of stream.
        while (!lifetime.IsTerminated && !finished)
        {
          // First message is for commands. It's always blocking, so we don't check Available
          var line = sr.ReadLine();
          if (line == null)
            break;
          // Each line is one JSON object, which may carry a "command", a "message", or both.
          var msg = JObject.Parse(line);
          if (msg.TryGetValue("command", out var command))
          {
            // "start" begins measuring and "end" saves the snapshot and ends the loop. Any command
            // value, even an unrecognised one, is answered with "ok".
            if (command.ToString() == "start")
              measureRemoteController.Measure();
            else if (command.ToString() == "end")
            {
              measureRemoteController.StopSaveSnapshot();
              finished = true;
            }

            sw.WriteLine("ok");
          }

          // Second message is for profiling messages to be printed.
          if (msg.TryGetValue("message", out var message))
            Console.WriteLine(message);
        }

        sw.Dispose();
        sr.Dispose();
        tcpClient.Close();
      });
      // A background thread does not keep the process alive if the collector never connects or
      // never sends "end".
      thread.IsBackground = true;
      thread.Start();
    }

    internal class DotnetTestControlKindParameter : IControlKindParameter
    {
      private readonly string myRemoteApiEndpoint;

      public DotnetTestControlKindParameter(string remoteApiEndpoint)
      {
        myRemoteApiEndpoint = remoteApiEndpoint;
      }

      /// <summary>
      /// Sets the Measure control kind with the remote controller's endpoint, so measurement is
      /// started and stopped through that controller.
      /// </summary>
      public void Apply(ICoverageConfiguration configuration)
      {
        configuration.SetControlKindSettings(ControlKind.Measure, myRemoteApiEndpoint);
      }

      /// <summary>
      /// Intentionally does nothing with the instance.
      /// </summary>
      public void RegisterProfilingInstance(ProfilingInstance.IMeasureProfilingInstance instance)
      {
      }
    }
  }
}
