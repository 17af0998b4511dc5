using System;
using System.Drawing;
using System.Linq;
using JetBrains.Application.DataContext;
using JetBrains.Application.StdApplicationUI;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.Application.UI.ActionsRevised.Loader;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.Components.Theming;
using JetBrains.Application.UI.Tooltips;
using JetBrains.Application.Components;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Feature.Services.ParameterInfo;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.PsiFeatures.UIInteractive.Core.ParameterInfo;
using JetBrains.UI.RichText;
using JetBrains.UsageStatistics.FUS.EventLog.Fus;
using JetBrains.Util;
using JetBrains.Util.Media;
using NUnit.Framework;

namespace JetBrains.PsiFeatures.UIInteractive.Core.Tests
{
  public class ParameterInfoTests
  {
    private Host myHost;

    [SetUp]
    public void StartShell()
    {
      myHost = new Host(new ShellLocks());
      Shell.Start(new ComponentContainer(Lifetime.Eternal, "Shell").Register(myHost));
    }

    [Test]
    public void TheChosenSignatureIsExtendedAndTheOthersThatFitOfferTheirSummary()
    {
      var viewModel = new ParameterInfoViewModel(new[] {new Candidate("Save()"), new Candidate("Save(int count)"), new Candidate("Save(string name)")},
        new ParameterInfoSettings(), new[] {true, false, true});
      using (var control = new ParameterInfoControl(viewModel, myHost, myHost, myHost.ShellLocks, new ParameterInfoUsagesCollector(new FeatureUsageLogger())))
      {
        control.CreateControl();
        viewModel.ActiveSignature.Value = 2;

        Assert.That(Enumerable.Range(0, 3).Select(index => control.GetInvocable(index).IsExtended), Is.EqualTo(new[] {false, false, true}));
        Assert.That(Tooltip(control, control.GetInvocable(0))?.Text, Is.EqualTo("Click to show summary for this signature"));
        Assert.That(Tooltip(control, control.GetInvocable(1)), Is.Null, "a signature that doesn't fit the call");
        Assert.That(Tooltip(control, control.GetInvocable(2)), Is.Null, "the signature shown extended");
      }
    }

    [Test]
    public void TheArgumentsPastTheParamsParameterAreThatParameter()
    {
      var invocable = new InvocableControl(new Candidate("Log(string format, params object[] args)", 1), myHost, new ParameterInfoSettings(), myHost.ShellLocks);

      invocable.ActiveParameter = 3;
      Assert.That(invocable.ActiveParameter, Is.EqualTo(1));
      invocable.ActiveParameter = 0;
      Assert.That(invocable.ActiveParameter, Is.EqualTo(0));
    }

    [Test]
    public void AWindowOfSignaturesFollowsTheChosenOne()
    {
      var viewModel = new ParameterInfoViewModelWithLimitedNumberOfSignatures(
        Enumerable.Range(0, 4).Select(index => (ICandidate) new Candidate("Save(int a" + index + ")")).ToList(), new ParameterInfoSettings(), 2);
      using (var control = new ParameterInfoControlWithLimitedNumberOfSignatures(viewModel, myHost, myHost, myHost.ShellLocks,
               new ParameterInfoUsagesCollector(new FeatureUsageLogger())))
      {
        control.CreateControl();
        control.Size = new Size(400, 300);
        viewModel.ActiveSignature.Value = 3;

        // The window holds the last two, below the mark of those above it.
        var first = control.GetInvocable(2).Rectangle;
        Assert.That(first.Top, Is.GreaterThan(0));
        Assert.That(control.GetInvocableIndex(new Point(first.Left + 1, first.Top + 1)), Is.EqualTo(2));
        Assert.That(control.GetInvocableIndex(new Point(1, 1)), Is.EqualTo(-1));
      }
    }

    private static ITooltipInfo Tooltip(ParameterInfoControl control, InvocableControl invocable) =>
      ((ITooltipProvider) control).GetTooltip(Lifetime.Eternal, new JetPhysicalPoint(invocable.Rectangle.Left + 1, invocable.Rectangle.Top + 1));

    /// <summary>A signature of the text, its parameters' ranges found between its parentheses.</summary>
    private sealed class Candidate : ICandidate
    {
      private readonly string mySignature;
      private readonly int myParamsIndex;

      public Candidate(string signature, int paramsIndex = -1)
      {
        mySignature = signature;
        myParamsIndex = paramsIndex;
      }

      public bool IsObsolete => false;
      public RichTextBlock ObsoleteDescription => null;
      public RichTextBlock GetDescription(ParameterInfoSettings settings) => new RichTextBlock(new RichText("Saves the orders."));

      public void GetParametersInfo(out ParamPresentationInfo[] paramInfos, out int paramsParameterIndex)
      {
        paramInfos = Ranges().Select(range => new ParamPresentationInfo {Name = mySignature.Substring(range.StartOffset, range.Length)}).ToArray();
        paramsParameterIndex = myParamsIndex;
      }

      public RichText GetSignature(string[] namedArguments, ParameterInfoSettings settings, out TextRange[] parameterRanges, out int[] mapToOriginal,
        out ExtensionMethodInfo extensionMethodInfo)
      {
        parameterRanges = Ranges();
        mapToOriginal = null;
        extensionMethodInfo = null;
        return new RichText(mySignature);
      }

      private TextRange[] Ranges()
      {
        var open = mySignature.IndexOf('(') + 1;
        var inside = mySignature.Substring(open, mySignature.Length - open - 1);
        if (inside.Length == 0)
          return new TextRange[0];
        var start = open;
        return inside.Split(',').Select(parameter =>
        {
          var range = new TextRange(start, start + parameter.Length);
          start += parameter.Length + 1;
          return range;
        }).ToArray();
      }
    }

    /// <summary>The IDE's UI application, its color theme manager and action manager, whose definitions have every id.</summary>
    private sealed class Host : IUIApplication, IUIApplicationSimple, IColorThemeManager, IActionManager, IActionDefs
    {
      public Host(IShellLocks locks) => ShellLocks = locks;
      public IShellLocks ShellLocks { get; }
      public IMainWindow MainWindow => null;
      public IProperty<bool> IsDarkTheme(Lifetime lifetime) => IsDarkTheme();
      public IProperty<bool> IsDarkTheme() => new Property<bool>("IsDarkTheme", false);
      public IProperty<EitherColor> CreateLiveColor(Lifetime lifetime, ThemeColor color) => null;
      public DataContexts DataContexts => null;
      public IActionDefs Defs => this;
      public IActionDefWithId GetActionDef<TAction>() where TAction : IAction => throw new NotSupportedException();
      public IActionDefWithId GetActionDef(Type actionType) => throw new NotSupportedException();
      public IActionDefWithId TryGetActionDef<TAction>() where TAction : IAction => null;
      public IActionDefWithId GetActionDefById(string actionId) => new ActionDefs.ActionDef(typeof(object), actionId);
    }
  }
}
