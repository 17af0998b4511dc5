using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;
using System.Runtime.CompilerServices;

namespace JetBrains.dotTrace.Configuration2Xml.resources
{
  [CompilerGenerated]
  [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
  [DebuggerNonUserCode]
  internal class Resources
  {
    private static ResourceManager resourceMan;
    private static CultureInfo resourceCulture;

    internal Resources()
    {
    }

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    internal static ResourceManager ResourceManager
    {
      get
      {
        if (resourceMan == null)
        {
          ResourceManager resourceManager = new ResourceManager("JetBrains.dotTrace.Configuration2Xml.resources.Resources",
            typeof (Resources).Assembly);
          resourceMan = resourceManager;
        }
        return resourceMan;
      }
    }

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    internal static CultureInfo Culture
    {
      get { return resourceCulture; }
      set { resourceCulture = value; }
    }

    internal static byte[] ProductIcon
    {
      get
      {
        object obj = ResourceManager.GetObject("ProductIcon", resourceCulture);
        return (byte[]) obj;
      }
    }
  }
}
