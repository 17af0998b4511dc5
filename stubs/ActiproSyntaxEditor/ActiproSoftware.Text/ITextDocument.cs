// Stand-in for the commercial code editor's document of text: whether it is read-only, and the news of that changing.
using System;

namespace ActiproSoftware.Text
{
  public interface ITextDocument
  {
    bool IsReadOnly { get; set; }

    event EventHandler IsReadOnlyChanged;
  }
}
