/*
 * Builds WPF panels for editing the scope of a live template in Razor files and in JavaScript
 * files, and declares zone requirements for several namespaces. Each config panel keeps the scope
 * point it was created from and fills its controls from that point in its constructor. On every
 * control change, and again on Done, it builds a new point with NewInstance on the stored point
 * and passes it to InvokeNewScopePoint. Each provider casts the generic scope point to its own
 * kind and wraps it in the matching panel.
 */
using System.Linq;
using JetBrains.MelbeTra.Psi;
using JetBrains.Util;
using JetBrains.Util.Special;

namespace JetBrains.PsiFeatures.Web.UIInteractive.LiveTemplates.Razor
{
  public partial class RazorScopeConfig : JetBrains.PsiFeatures.UIInteractive.Core.LiveTemplates.Scope.ScopeOptionsUIBase
  {
    /// <summary>
    /// Stays the source of every emitted point, so each edit is applied to the original point
    /// rather than to the last emitted one.
    /// </summary>
    private readonly JetBrains.MelbeTra.LiveTemplates.Razor.InRazorFile myRazorPoint;

    public RazorScopeConfig(JetBrains.MelbeTra.LiveTemplates.Razor.InRazorFile razorPoint)
    {
      // Assigned before InitializeComponent and before the selection is set, so a
      // selection-changed handler that fires during construction already finds the point.
      this.myRazorPoint = razorPoint;
      this.InitializeComponent();
      // Collects every registered language that Is a RazorLanguage.
      var razorLanguages = JetBrains.MelbeTra.Psi.Languages.Instance.All.Where(
        (c) => c.Is<JetBrains.MelbeTra.Psi.Razor.RazorLanguage>()).ToList();
      // Drops a language when some other language in the list reports IsLanguage for it. For
      // example, with A and B where B.IsLanguage(A) is true, A is removed and B stays. ANY is then
      // placed first in the list.
      this.LanguageComboBox.ItemsSource = razorLanguages.Where(
        (JetBrains.MelbeTra.Psi.PsiLanguageType _) => 
      {
        return !razorLanguages.Except(_).Any(
        (__) => 
        {
          return __.IsLanguage(_);
        });
      }).Prepend(
      JetBrains.MelbeTra.Psi.KnownLanguage.ANY);
      // When the point has no code-behind language, the panel starts with ANY selected.
      this.LanguageComboBox.SelectedItem = (razorPoint.CodeBehindLanguage ?? (JetBrains.MelbeTra.Psi.PsiLanguageType)JetBrains.MelbeTra.Psi.KnownLanguage.ANY);
    }

    public override void Done()
    {
      this.EmitPoint();
    }

    private void EmitPoint()
    {
      // The selection is cast with as, so any selected item that is not a RazorLanguage reaches
      // NewInstance as null.
      this.InvokeNewScopePoint(this.myRazorPoint.NewInstance((this.LanguageComboBox.SelectedItem as JetBrains.MelbeTra.Psi.Razor.RazorLanguage)));
    }

    /// <summary>
    /// Emits a point on each selection change, so the scope updates while the user edits, not only
    /// on Done.
    /// </summary>
    private void LanguageComboBox_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
    {
      this.EmitPoint();
    }
  }
  
  [JetBrains.MelbeTra.Feature.Services.LiveTemplates.Scope.ScopeCategoryUIProviderAttribute(JetBrains.Application.Parts.Instantiation.ActivateAllExported, Priority=28)]
  public class RazorScopeCategoryUIProvider : JetBrains.MelbeTra.LiveTemplates.Razor.RazorScopeCategoryUIProviderBase
  {
    public override JetBrains.MelbeTra.Feature.Services.LiveTemplates.Scope.IScopeOptionsUIBase CreateUI(JetBrains.MelbeTra.Feature.Services.LiveTemplates.Scope.ITemplateScopePoint point)
    {
      // The as cast gives null for any point that is not InRazorFile, and IfNotNull builds the
      // panel only for a non-null point.
      return (point as JetBrains.MelbeTra.LiveTemplates.Razor.InRazorFile).IfNotNull(
      (c) => 
      {
        return new RazorScopeConfig(c);
      });
    }
  }

  /// <summary>
  /// Makes this namespace require the Razor language zone and the code-editing zone.
  /// </summary>
  [JetBrains.Application.BuildScript.Application.Zones.ZoneMarkerAttribute()]
  public class ZoneMarker : JetBrains.Application.BuildScript.Application.Zones.IRequire<JetBrains.MelbeTra.Psi.Razor.ILanguageRazorZone>, 
      JetBrains.Application.BuildScript.Application.Zones.IRequire<JetBrains.MelbeTra.Feature.Services.ICodeEditingZone>
  {
  }
}

namespace JetBrains.PsiFeatures.Web.UIInteractive.LiveTemplates.JavaScript
{
  public partial class JavaScriptScopeConfig : JetBrains.PsiFeatures.UIInteractive.Core.LiveTemplates.Scope.ScopeOptionsUIBase
  {
    private readonly JetBrains.MelbeTra.LiveTemplates.JavaScript.LiveTemplates.InJavaScriptFile myJsPoint;

    public JavaScriptScopeConfig(JetBrains.MelbeTra.LiveTemplates.JavaScript.LiveTemplates.InJavaScriptFile csPoint)
    {
      this.myJsPoint = csPoint;
      this.InitializeComponent();
      // Both combo boxes list the same versions, which are every enumerated level except
      // EcmaScript3.
      this.MinVersionComboBox.ItemsSource = JetBrains.MelbeTra.Psi.JavaScript.Util.JavaScriptLanguageLevel.EnumerateVersions().Except(
      JetBrains.MelbeTra.Psi.JavaScript.Util.JavaScriptLanguageLevel.EcmaScript3);
      this.MinVersionComboBox.SelectedItem = csPoint.MinimumJsLanguageVersion;
      this.MaxVersionComboBox.ItemsSource = JetBrains.MelbeTra.Psi.JavaScript.Util.JavaScriptLanguageLevel.EnumerateVersions().Except(
      JetBrains.MelbeTra.Psi.JavaScript.Util.JavaScriptLanguageLevel.EcmaScript3);
      this.MaxVersionComboBox.SelectedItem = csPoint.MaximumJsLanguageVersion;
      // Shows the point's TypeScript availability as the checkbox state.
      this.AllowInTypeScriptCheckBox.IsChecked = csPoint.AvailableInTypeScript;
    }

    public override void Done()
    {
      this.EmitPoint();
    }

    private void EmitPoint()
    {
      // The combo selections are cast directly to JavaScriptLanguageLevel. An indeterminate (null)
      // checkbox counts as true, and the last argument is always false.
      this.InvokeNewScopePoint(this.myJsPoint.NewInstance((JetBrains.MelbeTra.Psi.JavaScript.Util.JavaScriptLanguageLevel)this.MinVersionComboBox.SelectedItem, (JetBrains.MelbeTra.Psi.JavaScript.Util.JavaScriptLanguageLevel)this.MaxVersionComboBox.SelectedItem, (this.AllowInTypeScriptCheckBox.IsChecked ?? true), false));
    }

    /// <summary>
    /// Rebuilds the point whenever a version selection changes.
    /// </summary>
    private void VersionsComboBox_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
    {
      this.EmitPoint();
    }

    /// <summary>
    /// Rebuilds the point whenever the TypeScript checkbox changes, so the flag takes effect at
    /// once.
    /// </summary>
    private void AllowInTypeScriptCheckBox_CheckedChanged(object sender, System.Windows.RoutedEventArgs routedEventArgs)
    {
      this.EmitPoint();
    }
  }
  
  [JetBrains.MelbeTra.Feature.Services.LiveTemplates.Scope.ScopeCategoryUIProviderAttribute(JetBrains.Application.Parts.Instantiation.ActivateAllExported)]
  public class JavaScriptScopeCategoryUIProvider : JetBrains.MelbeTra.LiveTemplates.JavaScript.LiveTemplates.JavaScriptScopeCategoryUIProviderBase
  {
    public override JetBrains.MelbeTra.Feature.Services.LiveTemplates.Scope.IScopeOptionsUIBase CreateUI(JetBrains.MelbeTra.Feature.Services.LiveTemplates.Scope.ITemplateScopePoint point)
    {
      var jsPoint = (point as JetBrains.MelbeTra.LiveTemplates.JavaScript.LiveTemplates.InJavaScriptFile);
      // Any point that is not InJavaScriptFile gets no panel.
      if ((jsPoint == null))
      {
        return null;
      }
      return new JavaScriptScopeConfig(jsPoint);
    }
  }
  /// <summary>
  /// Makes this namespace require the JavaScript language zone and the code-editing zone.
  /// </summary>
  [JetBrains.Application.BuildScript.Application.Zones.ZoneMarkerAttribute()]
  public class ZoneMarker : JetBrains.Application.BuildScript.Application.Zones.IRequire<JetBrains.MelbeTra.Psi.JavaScript.ILanguageJavaScriptZone>, 
      JetBrains.Application.BuildScript.Application.Zones.IRequire<JetBrains.MelbeTra.Feature.Services.ICodeEditingZone>
  {
  }
}



namespace JetBrains.PsiFeatures.Web.UIInteractive.Daemon
{
  /// <summary>
  /// Makes the daemon namespace require the daemon engine zone.
  /// </summary>
  [JetBrains.Application.BuildScript.Application.Zones.ZoneMarkerAttribute()]
  public class ZoneMarker : JetBrains.Application.BuildScript.Application.Zones.IRequire<JetBrains.MelbeTra.Feature.Services.Daemon.DaemonEngineZone>
  {
  }
}

namespace JetBrains.PsiFeatures.Web.UIInteractive.Daemon.Css
{
  /// <summary>
  /// Makes the CSS daemon namespace require the CSS language zone and the daemon zone.
  /// </summary>
  [JetBrains.Application.BuildScript.Application.Zones.ZoneMarkerAttribute()]
  public class ZoneMarker : JetBrains.Application.BuildScript.Application.Zones.IRequire<JetBrains.MelbeTra.Psi.Css.ILanguageCssZone>, 
      JetBrains.Application.BuildScript.Application.Zones.IRequire<JetBrains.MelbeTra.Feature.Services.Daemon.DaemonZone>
  {
  }
}


namespace JetBrains.PsiFeatures.Web.UIInteractive.Daemon.Css.Options
{
  [JetBrains.Application.UI.Automation.ViewAttribute(JetBrains.Application.UI.Automation.ViewKind.ScrollContent)]
  public partial class BrowserInfoView : System.Windows.Controls.UserControl, JetBrains.Application.UI.Automation.IView<JetBrains.MelbeTra.Daemon.Css.Options.ViewModel.BrowserInfoViewModel>, JetBrains.Application.UI.Automation.IView
  {
    public BrowserInfoView()
    {
      // Only loads the XAML content. The view is tied to BrowserInfoViewModel through the IView
      // interface, and the View attribute marks it as scroll content.
      this.InitializeComponent();
    }
  }
}
