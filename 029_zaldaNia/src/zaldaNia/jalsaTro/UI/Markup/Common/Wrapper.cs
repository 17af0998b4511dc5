using System.ComponentModel;
using System.Reflection;
using System.Windows.Markup;

namespace zaldaNia.jalsaTro.UI.Markup.Common
{
  /// <summary>
  /// Class simplifying the access through XAML documents.
  /// </summary>
  [ContentProperty("Wrappee")]
  [EditorBrowsable(EditorBrowsableState.Never)]
  [Obfuscation(StripAfterObfuscation=false,Exclude=true,ApplyToMembers=true)]
  public class Wrapper
  {
    private object wrappee;

    /// <summary>
    /// The contained item.
    /// </summary>
    public object Wrappee
    {
      get { return wrappee; }
      set { wrappee = value; }
    }
  }
}
