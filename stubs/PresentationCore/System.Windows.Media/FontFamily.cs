// Stand-in for WPF's font family (PresentationCore), by its name.
namespace System.Windows.Media
{
  public class FontFamily
  {
    public FontFamily(string familyName)
    {
      Source = familyName;
    }

    public string Source { get; }
  }
}
