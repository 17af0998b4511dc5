// Stand-in for the platform's typed coordinate of a text control's graphics (Width), in pixels.
namespace JetBrains.TextControl.Graphics
{
  public struct Width
  {
    public Width(float value)
    {
      Value = value;
    }

    public float Value { get; }
  }
}
