/*
 * Supplies the scope settings UI for the VB file template scope. The provider builds a
 * VBScopeConfig only for InVBFile points, and the config lists each distinct VB language level in
 * a combo. Every selection change, and Done, emits a new scope point carrying the chosen level.
 */
using System.Linq;
using System.Windows;
using JetBrains.PsiFeatures.UIInteractive.Core.LiveTemplates.Scope;
using JetBrains.MelbeTra.Feature.Services.LiveTemplates.Scope;
using JetBrains.MelbeTra.LiveTemplates.VB;
using JetBrains.MelbeTra.LiveTemplates.VB.Context;
using JetBrains.MelbeTra.LiveTemplates.VB.Scope;
using JetBrains.MelbeTra.Psi.VB.Impl;
using JetBrains.Util;

namespace JetBrains.PsiFeatures.UIInteractive.LiveTemplates.VB
{
  #region GUI

  /// <summary>
  /// GUI for the standard "IN VB" template scope category.
  /// </summary>
  [ScopeCategoryUIProvider(Priority = 80)]
  public class VBScopeCategoryUIProvider : VBScopeCategoryUIProviderBase
  {
    public override IScopeOptionsUIBase CreateUI(ITemplateScopePoint point)
    {
      // Points of any other kind get no UI, signalled by returning null.
      var vbPoint = point as InVBFile;

      if (vbPoint == null)
        return null;

      return new VBScopeConfig(vbPoint);
    }
  }

  public partial class VBScopeConfig : ScopeOptionsUIBase
  {
    private readonly InVBFile myPoint;

    public VBScopeConfig(InVBFile point)
    {
      myPoint = point;
      InitializeComponent();
      // Distinct removes repeated enum values before each is turned into its display string, and
      // the combo then starts on the point's current level.
      VersionsComboBox.ItemsSource = EnumEx.GetValues<VBLanguageLevel>().Distinct().Select(VBLanguageLevelUtil.ToDisplayValue).ToArray();      
      VersionsComboBox.SelectedItem = VBLanguageLevelUtil.ToDisplayValue(point.LanguageLevel);
    }

    public override void Done()
    {
      EmitPoint();
    }

    private void EmitPoint()
    {
      var vbVersion = (string)VersionsComboBox.SelectedItem;
      // The display string is parsed back into a language level, and a new point instance is
      // published instead of changing myPoint.
      InvokeNewScopePoint(myPoint.NewInstance(VBLanguageLevelUtil.ParseDisplayValue(vbVersion)));
    }

    private void VersionsComboBoxSelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
    {
      EmitPoint();
    }
  }

  #endregion
}
