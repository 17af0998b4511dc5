using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Actions;
using JetBrains.MelbeTra.Feature.Services.DebuggerVs;
using JetBrains.PsiFeatures.VisualStudio.Debugger.Internal;
using JetBrains.Threading;
using JetBrains.VsIntegration.Shell.EnvDte;
using NUnit.Framework;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.Tests
{
  [TestFixture]
  public class DumpsAndMonitorsTests
  {
    [Test]
    public void DumpsEachBreakpointWithItsChildrenAsMarkdownWhenASolutionIsOpen()
    {
      var bound = new Breakpoint("Program.cs, line 12 (bound)", @"C:\src\Program.cs", 12);
      var dte = new EnvDte(new Breakpoint("Program.cs, line 12", @"C:\src\Program.cs", 12, bound) {Condition = "i > 3"},
        new Breakpoint("Other.cs, line 5", @"C:\src\Other.cs", 5));
      using var solution = new DebuggerSolution(new VisualStudio(), dte);
      var action = new DumpBreakpointsAction();
      Assert.That(action.Update(new DataContexts().Empty, new ActionPresentation(), null), Is.False, "no solution");
      Assert.That(action.Update(solution.Context, new ActionPresentation(), null), Is.True);

      var before = DateTime.Now.AddSeconds(-1);
      action.Execute(solution.Context, null);

      var dump = new DirectoryInfo(Path.GetTempPath()).GetFiles("Dump-*.md").Where(file => file.LastWriteTime >= before)
        .OrderBy(file => file.LastWriteTime).Last();
      var lines = File.ReadAllLines(dump.FullName);
      Assert.That(lines.Where(line => line.TrimStart().StartsWith("#")), Is.EqualTo(new[]
      {
        "# Breakpoint #0 Program.cs, line 12", "##Children: ", "    # Breakpoint #0 Program.cs, line 12 (bound)", "##Children: None",
        "# Breakpoint #1 Other.cs, line 5", "##Children: None"
      }));
      Assert.That(lines, Has.Member(@"* File = C:\src\Program.cs (12:1)").And.Member("* ConditionType = 1 (i > 3)"));
    }

    [Test]
    public void TellsTheExceptionThatTheDebuggerStopsAtWithItsStackTrace()
    {
      var visualStudio = new VisualStudio();
      using var solution = new DebuggerSolution(visualStudio);
      var monitor = solution.Get<IVsManagedExceptionMonitor>();
      Assert.That(monitor.CurrentState.Value.IsOnBreakpoint, Is.False);

      var exception = new Value("$exception", "System.InvalidOperationException",
        new Value("Message", "string") {Text = "Sequence contains no elements"},
        new Value("InnerException", "System.Exception") {Text = "null"},
        new Value("StackTrace", "string") {Text = @"   at Shop.Orders.First() in C:\\src\\Orders.cs:line 42\r\n   at Shop.Program.Main()"});
      var frame = new Frame("Main", @"C:\src\Program.cs", exception);
      visualStudio.Stop(new ExceptionEvent(), frame);
      JetDispatcher.Run(() => !monitor.CurrentState.Value.IsOnBreakpoint, TimeSpan.FromSeconds(10));

      var current = monitor.CurrentException.Value;
      Assert.That(current.TypeName, Is.EqualTo("System.InvalidOperationException"));
      Assert.That(current.Message, Is.EqualTo("Sequence contains no elements"));
      Assert.That(current.HasInnerExceptions, Is.False);
      Assert.That(current.StackTrace.Select(info => (info.Method, info.File, info.Line)),
        Is.EqualTo(new (string, string, int?)[] {("Shop.Orders.First()", @"C:\src\Orders.cs", 42), ("Shop.Program.Main()", null, null)}));
    }

    private sealed class EnvDte : IEnvDteWrapper, IEnvDteDebugger, IEnvDteBreakpoints
    {
      private readonly List<IEnvDteBreakpoint> myBreakpoints;

      public EnvDte(params IEnvDteBreakpoint[] breakpoints) => myBreakpoints = breakpoints.ToList();

      public IEnvDteDebugger Debugger => this;
      public IEnvDteBreakpoints Breakpoints => this;
      public void Add(string function, string file, int line, int column) => myBreakpoints.Add(new Breakpoint(file + ", line " + line, file, line));
      public IEnumerator<IEnvDteBreakpoint> GetEnumerator() => myBreakpoints.GetEnumerator();
      System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>A breakpoint of Visual Studio's automation model at a line of a file.</summary>
    private sealed class Breakpoint : IEnvDteBreakpoint
    {
      public Breakpoint(string name, string file, int line, params IEnvDteBreakpoint[] children)
      {
        Name = name;
        File = file;
        FileLine = line;
        Children = children;
      }

      public string Name { get; }
      public int Type => 1;
      public int LocationType => 1;
      public string FunctionName => "";
      public int FunctionLineOffset => 0;
      public int FunctionColumnOffset => 0;
      public string File { get; }
      public int FileLine { get; }
      public int FileColumn => 1;
      public int ConditionType => Condition == null ? 0 : 1;
      public string Condition { get; set; }
      public string Language => "C#";
      public int HitCountType => 0;
      public int HitCountTarget => 0;
      public bool Enabled { get; set; } = true;
      public string Tag { get; set; } = "";
      public int CurrentHits => 0;
      public string Program => throw new InvalidOperationException("No program is debugged.");
      public string Process => throw new InvalidOperationException("No process is debugged.");
      public bool BreakWhenHit { get; set; } = true;
      public string Message { get; set; } = "";
      public string Macro => "";
      public string FilterBy => "";
      public IEnumerable<IEnvDteBreakpoint> Children { get; }
      public void Delete() => throw new NotSupportedException();
    }
  }
}
