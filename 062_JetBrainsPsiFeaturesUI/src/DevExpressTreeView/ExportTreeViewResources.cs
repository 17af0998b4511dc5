using System.Resources;
using System.Globalization;
using System.ComponentModel;
using System.Diagnostics;

namespace JetBrains.Psi.Features.UI.DevExpressTreeView
{
  /// <summary>
  ///   A strongly-typed resource class, for looking up localized strings, etc.
  /// </summary>
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0"), global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  internal class ExportTreeViewResources
  {
    private static global::System.Resources.ResourceManager resourceMan;
    private static global::System.Globalization.CultureInfo resourceCulture;

    internal ExportTreeViewResources()
    {
    }

    /// <summary>
    ///   Returns the cached ResourceManager instance used by this class.
    /// </summary>
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    internal static global::System.Resources.ResourceManager ResourceManager
    {
      get
      {
        // The manager is created lazily on first use; two threads racing here may each build one,
        // and the last assignment wins.
        if (object.ReferenceEquals(resourceMan, null))
        {
          global::System.Resources.ResourceManager temp =
            new global::System.Resources.ResourceManager("JetBrains.IDE.src.TreeBrowser.ExportTreeViewResources", typeof(ExportTreeViewResources).Assembly);
          resourceMan = temp;
        }
        return resourceMan;
      }
    }

    /// <summary>
    ///   Overrides the current thread's CurrentUICulture property for all
    ///   resource lookups using this strongly typed resource class.
    /// </summary>
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    internal static global::System.Globalization.CultureInfo Culture
    {
      get
      {
        // Null means lookups use the current thread's UI culture.
        return resourceCulture;
      }
      set
      {
        resourceCulture = value;
      }
    }
  }
}
