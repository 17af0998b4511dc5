// Stand-in for the platform's range of a text control's document, virtual spaces included.
namespace JetBrains.TextControl.Transport
{
  public struct DocOffsetAndVirtualRange
  {
  }
}
