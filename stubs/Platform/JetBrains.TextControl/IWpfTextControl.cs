// Stand-in for the platform's text control shown as a WPF element.
namespace JetBrains.TextControl
{
  public interface IWpfTextControl : ITextControl
  {
  }
}
