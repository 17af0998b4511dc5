// Stand-in for the platform's helpers of WinForms forms: the owner of a form.
using System.Windows.Forms;

namespace JetBrains.UI.Extensions
{
  public static class FormEx
  {
    /// <summary>The form is owned by the window when it is a form of this process; another window owns it only when
    /// the form is shown over it.</summary>
    public static void SetOwnerReliable(this Form form, IWin32Window owner)
    {
      if (owner is Form ownerForm)
        form.Owner = ownerForm;
    }
  }
}
