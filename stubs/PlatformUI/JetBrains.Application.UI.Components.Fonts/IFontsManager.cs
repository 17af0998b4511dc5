// Stand-in for the platform's manager of the IDE's fonts: the font of code in the editor.
namespace JetBrains.Application.UI.Components.Fonts
{
  public interface IFontsManager
  {
    JetBrains.DataFlow.IProperty<EitherFont> DefaultCodeFont { get; }
  }
}
