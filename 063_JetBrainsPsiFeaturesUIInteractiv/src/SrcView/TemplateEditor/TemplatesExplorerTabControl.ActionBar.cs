/*
 * Builds the layer combo box and wires a chain from it: selected index to friendly layer, layer to
 * its settings store, store into the templates panel, whose setter reloads the list.
 */
using System.Linq;
using System.Windows.Forms;
using JetBrains.Application.Settings.UserInterface;
using JetBrains.Application.UI.ActionSystem.ActionBar;

namespace JetBrains.PsiFeatures.UIInteractive.LiveTemplates.SrcView.TemplateEditor
{
  public partial class TemplatesExplorerTabControl
  {
    /// <summary>
    /// Puts the choice of the settings layer first on the tool bar: the panel shows and saves to the chosen layer.
    /// </summary>
    private void CustomizeActionBar(IActionBar actionBar)
    {
      // A snapshot, so index i of the combo box always maps to layers[i].
      var layers = myOptionsContextsForEditing.UserEditableLayers.ToList();
      var comboBox = new ComboBox {DropDownStyle = ComboBoxStyle.DropDownList};
      foreach (var layer in layers)
        comboBox.Items.Add(new ContextListItem(layer));
      comboBox.DropDown += AdjustComboBoxWidth;
      // No selection, index -1, gives a null layer and so a null store.
      comboBox.SelectedIndexChanged += delegate { mySelectedFriendlyLayer.Value = comboBox.SelectedIndex < 0 ? null : layers[comboBox.SelectedIndex]; };
      mySelectedFriendlyLayer.Change.Advise(myLifetime, layer => mySelectedContextBoundStore.Value = layer?.SettingsStoreContext);
      mySelectedContextBoundStore.Change.Advise(myLifetime, store =>
      {
        // A null store is not passed on, so the panel keeps showing the last layer.
        if (store != null)
          myTemplatesPanel.BoundSettingsStore = store;
      });
      actionBar.InjectCustom(0, comboBox);
    }
  }
}
