// Stand-in for the platform's typed coordinate of a text control's graphics (X), in pixels.
namespace JetBrains.TextControl.Graphics
{
  public struct X
  {
    public X(float value)
    {
      Value = value;
    }

    public float Value { get; }
  }
}
