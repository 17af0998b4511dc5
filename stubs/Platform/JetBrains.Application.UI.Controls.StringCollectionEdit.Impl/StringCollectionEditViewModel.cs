// Stand-in for the platform's editor of a list of strings on an options page (the IDE's view shows it, with buttons to
// add and remove items): its title and its items.
using System.Collections.ObjectModel;
using JetBrains.Application.UI.Controls.StringCollectionEdit.Impl.Buttons;
using JetBrains.Application.UI.Controls.StringCollectionEdit.Impl.Items;
using JetBrains.Application.UI.UIAutomation;
using JetBrains.Lifetimes;

namespace JetBrains.Application.UI.Controls.StringCollectionEdit.Impl
{
  public class StringCollectionEditViewModel : AAutomation
  {
    public StringCollectionEditViewModel(Lifetime lifetime, string title, DefaultButtonProviderFactory buttonProviderFactory,
      DefaultCollectionEditItemViewModelFactory itemViewModelFactory)
    {
      Title = title;
    }

    public string Title { get; }

    public ObservableCollection<StringCollectionEditItemViewModel> Items { get; } = new ObservableCollection<StringCollectionEditItemViewModel>();

    public void AddItem(string text) => Items.Add(new StringCollectionEditItemViewModel(text));
  }
}
