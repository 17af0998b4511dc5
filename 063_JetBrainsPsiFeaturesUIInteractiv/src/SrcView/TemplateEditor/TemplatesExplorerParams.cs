using JetBrains.Application.Settings;
using JetBrains.MelbeTra.Feature.Services.LiveTemplates.Settings;

namespace JetBrains.PsiFeatures.UIInteractive.LiveTemplates.SrcView.TemplateEditor
{
  /// <summary>
  /// How a templates' filter panel starts: its settings layer, the kind of templates, and whether it shows the quick
  /// list, check boxes and mnemonics.
  /// </summary>
  public class TemplatesExplorerParams
  {
    public IContextBoundSettingsStore InitialStore { get; set; }

    public TemplateApplicability Applicability { get; set; }

    public bool UseQuicklist { get; set; }

    public bool ShowCheckboxes { get; set; }

    public bool ShowMnemonics { get; set; }
  }
}
