// Stand-in for the platform's typed coordinate of a text control's graphics (Y), in pixels.
namespace JetBrains.TextControl.Graphics
{
  public struct Y
  {
    public Y(float value)
    {
      Value = value;
    }

    public float Value { get; }
  }
}
