/*
 * Checks the marker-bar indicator that sums up a document's coverage. Each test builds its own
 * VsCoverageIde over the source text and shows a snapshot of covered members. It then asks the
 * error-stripe provider for the indicator of the IDE's text control and waits with RunUntil for
 * the indicator's properties to settle. The tooltip is read through the indicator's inquiry
 * signal, as the marker bar would ask for it. The three tests cover a partly covered document, an
 * edited one, and the cases where the indicator is hidden.
 */
using System.Linq;
using JetBrains.Application.Shortcuts;
using JetBrains.dotCover.Workspace.Local;
using JetBrains.Lifetimes;
using JetBrains.TextControl;
using JetBrains.TextControl.ErrorStripe;
using JetBrains.Util;
using NUnit.Framework;

namespace JetBrains.dotCover.Vs.Presentation.Tests
{
  [TestFixture]
  public class DocumentSummaryTests
  {
    /// <summary>
    /// The statement ranges below index into this text: "Log();" spans 43–49, "return a + b;" spans
    /// 50–63 and "Write();" spans 79–87.
    /// </summary>
    private const string Source = "class Calculator { int Add(int a, int b) { Log(); return a + b; } void Log() { Write(); } }";

    /// <summary>
    /// Places the member in the IDE's own source file, so its statements land in the shown
    /// document; the tests pair each coverage flag with the range in the same position.
    /// </summary>
    private static CoveredMember Member(VsCoverageIde ide, string name, bool[] statements, params TextRange[] ranges) =>
      new CoveredMember("App", "", "Calculator", name, statements, ide.SourceFile.FullPath, false, ranges);

    [Test]
    public void MarkerBarShowsTheDocumentsCoverageOfTheActiveSnapshotAndItsClickGoesToTheNextUncoveredStatement()
    {
      using var ide = new VsCoverageIde(Source);
      ide.ShowSnapshot(
        Member(ide, "Add", new[] {true, true}, new TextRange(43, 49), new TextRange(50, 63)),
        Member(ide, "Log", new[] {false}, new TextRange(79, 87)));

      var indicator = ide.Get<IErrorStripeAdditionalIndicatorProvider>().TryGetAdditionalIndicator(ide.Lifetime, ide.TextControl);
      VsCoverageIde.RunUntil(() => indicator.ShouldBeVisible.Value);

      Assert.That(indicator.IndicatorIconId.Value.ToString(), Does.Contain("PartlySuccess"));
      Assert.That(indicator.IndicatorIconOpacity.Value, Is.EqualTo(1));
      var tooltip = Tooltip(indicator);
      // Two of the three statements are covered (both of Add's, not Log's Write()), so 2/3 rounds
      // to 67%.
      Assert.That(tooltip, Does.StartWith("67% covered"));
      Assert.That(tooltip, Does.Contain("Click to navigate to the next uncovered statement"));

      indicator.IndicatorClicked.Fire(null);
      // The click moves the caret to offset 79, the start of Write(), which is the only uncovered
      // statement.
      VsCoverageIde.RunUntil(() => ide.TextControl.Caret.Offset() == 79);
    }

    [Test]
    public void EditedDocumentFadesTheIndicatorAndTellsOfThePreviousState()
    {
      using var ide = new VsCoverageIde(Source);
      ide.ShowSnapshot(Member(ide, "Add", new[] {true, false}, new TextRange(43, 49), new TextRange(50, 63)));
      var indicator = ide.Get<IErrorStripeAdditionalIndicatorProvider>().TryGetAdditionalIndicator(ide.Lifetime, ide.TextControl);
      VsCoverageIde.RunUntil(() => indicator.ShouldBeVisible.Value);

      // Inserting text at the start makes the document differ from the text the snapshot measured.
      ide.Document.InsertText(0, "// edited\n");
      VsCoverageIde.RunUntil(() => indicator.IndicatorIconOpacity.Value < 1);
      Assert.That(Tooltip(indicator), Does.StartWith("Document has been changed since the last coverage analysis."));
    }

    [Test]
    public void IndicatorHidesWhenTheSettingTurnsItOffOrTheDocumentHasNoStatements()
    {
      using var ide = new VsCoverageIde(Source);
      ide.ShowSnapshot(new CoveredMember("App", "", "Other", "Run", new[] {true}, "/elsewhere/Other.cs", false, new[] {new TextRange(0, 5)}));
      var indicator = ide.Get<IErrorStripeAdditionalIndicatorProvider>().TryGetAdditionalIndicator(ide.Lifetime, ide.TextControl);
      // The only member of the snapshot lies in another file, so this document has no statements.
      // With nothing to wait for, the dispatcher runs for a fixed 600 ms before the test checks
      // that the indicator stayed hidden.
      JetBrains.Threading.JetDispatcher.Run(System.TimeSpan.FromMilliseconds(600));
      Assert.That(indicator.ShouldBeVisible.Value, Is.False);

      using var other = new VsCoverageIde(Source);
      // A single covered statement makes this second document fully covered.
      other.ShowSnapshot(Member(other, "Add", new[] {true}, new TextRange(43, 49)));
      var shown = other.Get<IErrorStripeAdditionalIndicatorProvider>().TryGetAdditionalIndicator(other.Lifetime, other.TextControl);
      VsCoverageIde.RunUntil(() => shown.ShouldBeVisible.Value);
      Assert.That(shown.IndicatorIconId.Value.ToString(), Does.Contain("Success"));
      other.Settings.SetValue((JetBrains.dotCover.Ide.Core.DocumentSummary.Model.Interface.DocumentSummarySettings s) => s.ShowDocumentCoverageIndicator, false);
      VsCoverageIde.RunUntil(() => !shown.ShouldBeVisible.Value);
    }

    /// <summary>The indicator's tooltip, as the marker bar asks for it.</summary>
    private static string Tooltip(IErrorStripeAdditionalIndicator indicator)
    {
      // The inquiry property is found by reflection on the indicator's runtime type. Firing it
      // with in-out arguments lets its handler fill Out with the tooltip.
      var inquiry = (JetBrains.DataFlow.ISignal<JetBrains.Util.InOutEventArgs<object, ErrorStripeTooltip>>)
        indicator.GetType().GetProperty("IndicatorTooltipInquiry").GetValue(indicator);
      var args = new JetBrains.Util.InOutEventArgs<object, ErrorStripeTooltip>(null);
      inquiry.Fire(args);
      return args.Out.Text;
    }
  }
}
