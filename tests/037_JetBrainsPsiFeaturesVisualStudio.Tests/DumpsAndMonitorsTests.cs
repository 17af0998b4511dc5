using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Actions;
using JetBrains.MelbeTra.Feature.Services.DebuggerVs;
using JetBrains.PsiFeatures.VisualStudio.Debugger.Internal;
using JetBrains.Threading;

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
      dump.Delete();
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
  }
}
