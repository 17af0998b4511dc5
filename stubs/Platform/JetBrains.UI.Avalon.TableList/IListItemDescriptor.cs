// Stand-in for the platform's item of a WPF table list: its text, icon and the object it stands for.
using JetBrains.UI.Icons;

namespace JetBrains.UI.Avalon.TableList
{
  public interface IListItemDescriptor
  {
    JetBrains.UI.RichText.RichText RichText { get; }

    IconId Image { get; }

    object Tag { get; }
  }
}
