/*
 * Lets validation attach listeners to combo boxes: IsAvailable reports whether a control is a
 * ComboBox, and CreateListener wraps it in a ComboBoxListener, returning null otherwise.
 */
using System.Windows.Forms;
using JetBrains.Annotations;
using JetBrains.UI.Validation;

namespace JetBrains.PsiFeatures.UIInteractive.Features.I18n.UI
{
  internal class ComboBoxListenerProvider : IControlListenerProvider
  {
    [CanBeNull]
    public IControlListener CreateListener([CanBeNull] Control control)
    {
      var comboBox = control as ComboBox;
      if (comboBox != null)
        return new ComboBoxListener(comboBox);
      return null;
    }

    public bool IsAvailable([CanBeNull] Control control)
    {
      return control is ComboBox;
    }
  }
}
