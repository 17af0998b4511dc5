using JetBrains.VsIntegration.Shell.EnvDte;
using NUnit.Framework;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.Tests
{
  [TestFixture]
  public class ValueHintsTests
  {
    /// <summary>The value hints follow the frame that Visual Studio's debugger stops in: its file, function and line
    /// (from 0), with the position of the stop before (where the return values' hints stand when the function is the
    /// same); a stop while a data tip is in use is passed over.</summary>
    [Test]
    public void FollowTheFrameTheDebuggerStopsInWithThePreviousStop()
    {
      var visualStudio = new VisualStudio();
      var automation = new EnvDte();
      using var solution = new DebuggerSolution(visualStudio, automation);
      var hints = solution.Get<VsDebugVisualizerComponent>();

      Frame StopAt(uint line)
      {
        automation.CurrentStackFrame = new StackFrame(@"C:\src\Cart.cs", "Shop.Cart.Add", line);
        var frame = new Frame("Shop.Cart.Add", @"C:\src\Cart.cs");
        visualStudio.Stop(new ExceptionEvent(), frame);
        return frame;
      }

      var first = StopAt(12);
      Assert.That(hints.CurrentFrame.Frame, Is.SameAs(first));
      var current = hints.CurrentFrame.CurrentFramePropeties;
      Assert.That((current.FileName, current.FunctionName, current.LineNumber), Is.EqualTo((@"C:\src\Cart.cs", "Shop.Cart.Add", 11u)));
      Assert.That(hints.CurrentFrame.PreviousFramePropeties.FunctionName, Is.Null, "no stop before");

      var second = StopAt(14);
      Assert.That((hints.CurrentFrame.Frame, hints.CurrentFrame.CurrentFramePropeties.LineNumber), Is.EqualTo((second, 13u)));
      Assert.That(hints.CurrentFrame.PreviousFramePropeties.LineNumber, Is.EqualTo(11u));

      // As a data tip does while it is in use.
      hints.BeginIgnoreStackFrameChangedEvents();
      StopAt(20);
      Assert.That(hints.CurrentFrame.Frame, Is.SameAs(second));
      hints.EndIgnoreStackFrameChangedEvents();
      Assert.That(StopAt(20), Is.SameAs(hints.CurrentFrame.Frame));
    }

    /// <summary>A frame of Visual Studio's automation model: its file, function and line (from 1).</summary>
    private sealed class StackFrame : IEnvDteStackFrame2
    {
      public StackFrame(string fileName, string functionName, uint lineNumber)
      {
        FileName = fileName;
        FunctionName = functionName;
        LineNumber = lineNumber;
      }

      public string Module => "Shop.dll";
      public string FileName { get; }
      public string FunctionName { get; }
      public uint LineNumber { get; }
    }
  }
}
