// Stand-in for the platform's position in a text control, in the coordinates of its document or its view.
using JetBrains.DocumentModel;

namespace JetBrains.TextControl.Coords
{
  public interface ITextControlPos
  {
    int ToDocOffset();

    DocOffsetAndVirtual ToDocOffsetAndVirtual();

    DocumentCoords ToDocLineColumn();

    TextControlLineColumn ToTextControlLineColumn();
  }
}
