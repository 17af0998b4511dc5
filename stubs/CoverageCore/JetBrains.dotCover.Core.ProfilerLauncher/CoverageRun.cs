// Stand-in for a run of the native coverage core. It starts the target, follows the processes that it starts
// (read from /proc) and asks the measure controller about each, takes the controller's commands, and at the end
// writes a plain record of all this to the output. It measures nothing: the record says so and holds no coverage.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Xml.Linq;
using JetBrains.Common.UnitTesting.ControlKindProviders.RemoteApi.Measure;
using JetBrains.ProfilingInstance;
using JetBrains.Profiler.Windows.RemoteApi;
using Newtonsoft.Json.Linq;

namespace JetBrains.dotCover.Core.ProfilerLauncher
{
  public class CoverageRun : IMeasureProfilingInstance
  {
    public const string Notice = "Written by the coverage core stand-in: it ran the target and followed its processes; it measures no coverage.";

    private readonly CoverageConfiguration myConfiguration;
    private readonly MeasureRemoteController myController;
    private readonly Process myProcess;
    private readonly Thread myWatcher;
    private readonly HashSet<int> mySeen = new HashSet<int>();
    private readonly List<KeyValuePair<string, string>> myProcesses = new List<KeyValuePair<string, string>>();
    private readonly List<string> myEvents = new List<string>();
    private volatile bool myExited;

    private CoverageRun(CoverageConfiguration configuration)
    {
      myConfiguration = configuration;
      myController = configuration.ConnectionString == null ? null : MeasureRemoteController.Find(configuration.ConnectionString);
      if (myController == null || myController.MeasureFromStart)
        Record("measure");
      myController?.Connect(Record);
      var startInfo = new ProcessStartInfo(configuration.Executable, configuration.Arguments ?? "")
        {UseShellExecute = false, WorkingDirectory = configuration.WorkingDirectory ?? ""};
      myProcess = Process.Start(startInfo);
      myWatcher = new Thread(() =>
      {
        while (!myExited)
        {
          FollowProcesses();
          Thread.Sleep(50);
        }
      }) {IsBackground = true};
      myWatcher.Start();
    }

    public static CoverageRun Start(CoverageConfiguration configuration) => new CoverageRun(configuration);

    /// <summary>Waits for the target to end, writes the record and returns the target's exit code.</summary>
    public int WaitForExit()
    {
      myProcess.WaitForExit();
      myExited = true;
      myWatcher.Join();
      Record("exit " + myProcess.ExitCode);
      if (myConfiguration.OutputPath != null)
        WriteRecord(myConfiguration.OutputPath, myConfiguration.ReportType);
      return myProcess.ExitCode;
    }

    private void Record(string command)
    {
      lock (myEvents)
        myEvents.Add(command);
    }

    private void FollowProcesses()
    {
      var root = myProcess.Id;
      var parents = new Dictionary<int, int>();
      foreach (var dir in Directory.Exists("/proc") ? Directory.GetDirectories("/proc") : new string[0])
      {
        if (!int.TryParse(Path.GetFileName(dir), out var pid)) continue;
        try
        {
          var stat = File.ReadAllText(Path.Combine(dir, "stat"));
          parents[pid] = int.Parse(stat.Substring(stat.LastIndexOf(')') + 2).Split(' ')[1]);
        }
        catch (IOException)
        {
          // The process ended while it was read.
        }
      }

      var found = new List<int> {root};
      for (var i = 0; i < found.Count; i++)
        found.AddRange(parents.Where(pair => pair.Value == found[i]).Select(pair => pair.Key));
      foreach (var pid in found.Where(mySeen.Add))
      {
        var commandLine = pid == root ? myConfiguration.Executable + " " + myConfiguration.Arguments : ReadCommandLine(pid);
        var info = new ConnectionInfo(pid, commandLine, pid == root);
        var acceptance = myController?.Accept(info) ?? MeasureRemoteController.Acceptance.Measure;
        lock (myEvents)
          myProcesses.Add(new KeyValuePair<string, string>(acceptance.ToString(), commandLine));
      }
    }

    private static string ReadCommandLine(int pid)
    {
      try
      {
        return File.ReadAllText("/proc/" + pid + "/cmdline").Replace('\0', ' ').Trim();
      }
      catch (IOException)
      {
        return "";
      }
    }

    /// <summary>
    /// Unlike the real coverage core, whose reports and snapshots hold coverage data, this stub
    /// writes only the run's record, shaped by the report type: types ending in "xml" give XML,
    /// "json" gives JSON, any other non-null type gives the plain text wrapped in HTML, and a null
    /// type gives plain text.
    /// </summary>
    private void WriteRecord(string path, string reportType)
    {
      var target = new Dictionary<string, string>
      {
        {"Executable", myConfiguration.Executable},
        {"Arguments", myConfiguration.Arguments},
        {"WorkingDirectory", myConfiguration.WorkingDirectory},
        {"ExitCode", myProcess.ExitCode.ToString()}
      };
      string text;
      if (reportType != null && reportType.EndsWith("xml", StringComparison.OrdinalIgnoreCase))
        text = new XDocument(new XElement("CoverageCoreStandIn", new XAttribute("Notice", Notice), new XAttribute("ReportType", reportType),
          new XElement("Target", target.Select(pair => new XAttribute(pair.Key, pair.Value ?? ""))),
          myConfiguration.CoreOptions.Select(pair => new XElement("CoreOption", new XAttribute("Name", pair.Key), new XAttribute("Value", pair.Value))),
          myProcesses.Select(pair => new XElement("Process", new XAttribute("Acceptance", pair.Key), new XAttribute("CommandLine", pair.Value))),
          myEvents.Select(command => new XElement("Event", command)))).ToString();
      else if (string.Equals(reportType, "json", StringComparison.OrdinalIgnoreCase))
        text = new JObject(new JProperty("Notice", Notice), new JProperty("ReportType", reportType), new JProperty("Target", JObject.FromObject(target)),
          new JProperty("CoreOptions", JObject.FromObject(myConfiguration.CoreOptions)),
          new JProperty("Processes", new JArray(myProcesses.Select(pair => new JObject(new JProperty("Acceptance", pair.Key), new JProperty("CommandLine", pair.Value))))),
          new JProperty("Events", new JArray(myEvents))).ToString();
      else
      {
        var lines = new[] {Notice}
          .Concat(target.Select(pair => pair.Key + ": " + pair.Value))
          .Concat(myConfiguration.CoreOptions.Select(pair => "Core option " + pair.Key + ": " + pair.Value))
          .Concat(myProcesses.Select(pair => "Process (" + pair.Key + "): " + pair.Value))
          .Concat(myEvents.Select(command => "Event: " + command));
        text = string.Join(Environment.NewLine, lines);
        if (reportType != null)
          text = "<html><body><pre>" + WebUtility.HtmlEncode(text) + "</pre></body></html>";
      }
      File.WriteAllText(path, text);
    }
  }
}
