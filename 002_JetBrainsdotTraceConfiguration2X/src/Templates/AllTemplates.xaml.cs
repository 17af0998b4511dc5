/*
 * Loads the XAML resource dictionary and offers it to the shell as application-level resources.
 */
using JetBrains.Application;
using JetBrains.Common.UI.Shell;
using JetBrains.dotTrace.Configuration2Xml.Templates;
using System.CodeDom.Compiler;
using System.Windows;

namespace JetBrains.dotTrace.Configuration2Xml.Templates
{
  [ShellComponent]
  public partial class AllTemplates : ResourceDictionary, IResourceProvider
  {
    public AllTemplates()
    {
      // InitializeComponent loads the dictionary's XAML contents into this instance.
      InitializeComponent();
    }

    public ResourceDictionary Resources
    {
      get
      {
        // The provider returns itself, because the class is the dictionary.
        return this;
      }
    }

    public ResourcesTarget Target
    {
      get
      {
        return ResourcesTarget.Application;
      }
    }
  }
}
