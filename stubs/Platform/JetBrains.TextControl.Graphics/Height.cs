// Stand-in for the platform's typed coordinate of a text control's graphics (Height), in pixels.
namespace JetBrains.TextControl.Graphics
{
  public struct Height
  {
    public Height(float value)
    {
      Value = value;
    }

    public float Value { get; }
  }
}
