// Stand-in for the platform's item of a popup menu: its key and its description, whose text is the item's name.
using JetBrains.Application.UI.Controls.JetPopupMenu;
using JetBrains.UI.RichText;

namespace JetBrains.Application.UI.Controls.JetPopupMenu.Detail
{
  public class JetPopupMenuItem
  {
    public JetPopupMenuItem(object key, IMenuItemDescriptor descriptor)
    {
      Key = key;
      Descriptor = descriptor;
    }

    /// <summary>An item of the key, described by the first of the descriptors.</summary>
    public JetPopupMenuItem(object key, IMenuItemDescriptor[] descriptors) : this(key, descriptors.Length > 0 ? descriptors[0] : null)
    {
    }

    public object Key { get; }

    public IMenuItemDescriptor Descriptor { get; }

    public RichText DisplayName => Descriptor.Text ?? new RichText(string.Empty);
  }
}
