// Stand-in for the live templates engine's control that chooses the fields of a template being built (an engine's
// control, not rebuilt): a checked list of the fields, each checked while selected, telling each change.
using System;
using System.Windows.Forms;
using JetBrains.Application.UI.Components;
using JetBrains.MelbeTra.Feature.Services.LiveTemplates.Builder;
using JetBrains.MelbeTra.LiveTemplates.TemplateBuilder;

namespace JetBrains.MelbeTra.LiveTemplates.UI
{
  public class FieldSelectionControl : UserControl
  {
    public FieldSelectionControl(TemplateBuildingData templateBuildingData, IUIApplication environment)
    {
      var fields = new CheckedListBox {Dock = DockStyle.Fill, CheckOnClick = true};
      foreach (var field in templateBuildingData.TemplateBuilderResult.Fields)
        fields.Items.Add(field, templateBuildingData.IsSelected(field));
      fields.ItemCheck += (sender, args) =>
      {
        templateBuildingData.SetSelected((TemplateField) fields.Items[args.Index], args.NewValue == CheckState.Checked);
        SelectedFieldsChanged?.Invoke(this, EventArgs.Empty);
      };
      Controls.Add(fields);
    }

    public event EventHandler SelectedFieldsChanged;
  }
}
