using System.Collections.Generic;
using JetBrains.Application.Settings;
using JetBrains.MelbeTra.Feature.Services.LiveTemplates.Scope;
using JetBrains.MelbeTra.Feature.Services.LiveTemplates.Settings;

namespace JetBrains.PsiFeatures.UIInteractive.LiveTemplates.SrcView.TemplateEditor
{
  /// <summary>
  /// How a templates' filter panel starts: its settings layer, the kind of templates, and whether it shows the quick
  /// list, check boxes and mnemonics, the scope points it is for, and whether it follows the stored templates' changes.
  /// </summary>
  public class TemplatesExplorerParams
  {
    public IContextBoundSettingsStore InitialStore { get; set; }

    public TemplateApplicability Applicability { get; set; }

    public bool UseQuicklist { get; set; }

    public bool ShowCheckboxes { get; set; }

    public bool ShowMnemonics { get; set; }

    /// <summary>The scope points of the place the templates are chosen for; all templates when null.</summary>
    public IEnumerable<ITemplateScopePoint> RealScopePoints { get; set; }

    /// <summary>Whether the panel follows the changes of the stored templates.</summary>
    public bool ListenSettingsEvents { get; set; } = true;
  }
}
