// Stand-in for the platform's item of the editor of a list of strings: the text it shows.
namespace JetBrains.Application.UI.Controls.StringCollectionEdit.Impl.Items
{
  public class StringCollectionEditItemViewModel
  {
    public StringCollectionEditItemViewModel(string presentableName)
    {
      PresentableName = presentableName;
    }

    public string PresentableName { get; }
  }
}
