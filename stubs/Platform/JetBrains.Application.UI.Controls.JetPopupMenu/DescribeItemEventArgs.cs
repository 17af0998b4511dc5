// Stand-in for the platform's request of a popup menu that the caller describe the item of a key.
namespace JetBrains.Application.UI.Controls.JetPopupMenu
{
  public class DescribeItemEventArgs
  {
    public DescribeItemEventArgs(object key, IMenuItemDescriptor descriptor)
    {
      Key = key;
      Descriptor = descriptor;
    }

    public object Key { get; }

    public IMenuItemDescriptor Descriptor { get; }
  }
}
