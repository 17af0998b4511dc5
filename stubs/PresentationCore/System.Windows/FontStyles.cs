// Stand-in for WPF's font styles (PresentationCore), those the parts name.
namespace System.Windows
{
  public static class FontStyles
  {
    public static FontStyle Normal => new FontStyle(0);
  }
}
