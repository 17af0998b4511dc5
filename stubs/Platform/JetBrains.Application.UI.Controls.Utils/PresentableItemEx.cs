// Stand-in for the platform's helper of a presented item: cleared of its text and images, to be presented anew.
namespace JetBrains.Application.UI.Controls.Utils
{
  public static class PresentableItemEx
  {
    public static void Clear(this IPresentableItem item)
    {
      item.RichText = new JetBrains.UI.RichText.RichText();
      item.Images.Clear();
    }
  }
}
