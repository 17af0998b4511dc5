using System.Linq;
using System.Windows.Controls;
using JetBrains.Rider.Model.Refactorings;

namespace JetBrains.PsiFeatures.UIInteractive.Refactorings.CommonUI.CommonControls
{
  /// <summary>
  /// The list of a refactoring's items to choose from: each item of the view model's collection, chosen as the model has
  /// it; what the user chooses becomes the items' choice.
  /// </summary>
  public class RefactoringsListControl : ListBox
  {
    private RdSelectionCollection myViewModelCollection;

    public RefactoringsListControl()
    {
      SelectionMode = System.Windows.Controls.SelectionMode.Multiple;
      SelectionChanged += (sender, args) =>
      {
        foreach (var item in args.AddedItems.OfType<RdSelectionItem>()) item.IsSelected.Value = true;
        foreach (var item in args.RemovedItems.OfType<RdSelectionItem>()) item.IsSelected.Value = false;
      };
    }

    public RdSelectionCollection ViewModelCollection
    {
      get => myViewModelCollection;
      set
      {
        myViewModelCollection = value;
        ItemsSource = value?.Items;
        SelectedItems.Clear();
        if (value == null) return;
        foreach (var item in value.Items.Where(item => item.IsSelected.Value))
          SelectedItems.Add(item);
      }
    }
  }
}
