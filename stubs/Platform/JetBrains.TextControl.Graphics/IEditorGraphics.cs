// Stand-in for the platform's graphics that a text editor draws with.
namespace JetBrains.TextControl.Graphics
{
  public interface IEditorGraphics
  {
  }
}
