// Stand-in for the platform's maker of the items of the editor of a list of strings, as its buttons add them.
namespace JetBrains.Application.UI.Controls.StringCollectionEdit.Impl.Items
{
  public class DefaultCollectionEditItemViewModelFactory
  {
  }
}
