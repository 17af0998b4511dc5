// Stand-in for the platform's conversions of a text control's coordinates into its positions.
using JetBrains.DocumentModel;
using JetBrains.TextControl.Coords;

namespace JetBrains.TextControl
{
  public interface ITextControlCoords
  {
    ITextControlPos FromDocOffset(int offset);

    ITextControlPos FromDocLineColumn(DocumentCoords coords);

    ITextControlPos FromTextControlLineColumn(TextControlLineColumn lineColumn);

    ITextControlPos FromDocOffsetAndVirtual(DocOffsetAndVirtual offset);
  }
}
