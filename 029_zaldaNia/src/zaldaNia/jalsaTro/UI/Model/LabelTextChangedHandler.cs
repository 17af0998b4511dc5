/*
 * Handler signature for label text changes; it passes the label and its previous text.
 */
namespace zaldaNia.jalsaTro.UI.Model
  {

    public delegate void LabelTextChangedHandler(ILabel label, string oldText);

  }
