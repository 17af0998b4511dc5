using System;
using System.Linq;
using JetBrains.Application.UI.ToolWindowManagement;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Feature.Services.Tree;
using JetBrains.PsiFeatures.VisualStudio.Debugger.CallStack;
using JetBrains.Threading;
using Microsoft.VisualStudio.Debugger.Interop;
using Microsoft.VisualStudio.Shell.Interop;
using NUnit.Framework;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.Tests
{
  [TestFixture]
  public class CallStackTests
  {
    /// <summary>The call stack window's rows for the frames of the thread that Visual Studio's debugger stops in.</summary>
    [Test]
    public void ShowsAFrameOfEachStackFrameOnceTheDebuggerBreaks()
    {
      var visualStudio = new VisualStudio
      {
        Stack = new Frames(
          new FRAMEINFO {m_pFrame = new Frame("Shop.Cart.Add(int count)", null) {Module = @"C:\src\Shop.dll"}, m_bstrFuncName = "Shop.Cart.Add(int count)"},
          new FRAMEINFO {m_pFrame = new Frame("[External Code]", null), m_bstrFuncName = "[External Code]"})
      };
      using var solution = new DebuggerSolution(typeof(IInternalVisualStudioHostZone), visualStudio);
      var window = solution.Get<ToolWindowManager>().Classes.GetItem<CallStackWindowDescriptor>();
      var instance = new ToolWindowInstance(window);
      instance.Show(false);
      var content = new CallStackWindowContent(solution.Lifetime, instance, solution.Solution);
      var model = (RichTextLiveTreeModel) content.Descriptor.LiveModel;

      visualStudio.ChangeMode(DBGMODE.DBGMODE_Break);
      JetDispatcher.Run(() => model.GetVisibleNodes().Count < 2, TimeSpan.FromSeconds(10));

      var rows = model.GetVisibleNodes().Cast<RichTextLiveTreeNode>().Select(node => node.ViewModel.RichText.Value).ToList();
      Assert.That(rows.Select(row => row.Text), Is.EqualTo(new[] {"Shop.Cart.Add(int count)", "[External Code]"}));
      Assert.That(rows[0].PartTexts, Is.EqualTo(new[] {"Shop", ".Cart.Add", "(int count)"}), "the namespace and the parameters are set apart");
      Assert.That(rows[0].PartStyles[0].ForegroundColor, Is.EqualTo(rows[0].PartStyles[2].ForegroundColor));
      Assert.That(rows[0].PartStyles[0].ForegroundColor, Is.Not.EqualTo(rows[0].PartStyles[1]?.ForegroundColor ?? default));
      Assert.That(rows[1].PartStyles.Single().ForegroundColor, Is.EqualTo(rows[0].PartStyles[0].ForegroundColor), "a frame of no code the debugger knows is greyed");

      visualStudio.ChangeMode(DBGMODE.DBGMODE_Run);
      JetDispatcher.Run(() => model.GetVisibleNodes().Count > 0, TimeSpan.FromSeconds(10));
      Assert.That(model.GetVisibleNodes(), Is.Empty, "leaving break mode empties the call stack");
    }
  }
}
