/*
 * Supplies the product's display name and icon on top of the shared dotTrace product info. All
 * construction is passed to the base class unchanged.
 */
using System.Drawing;
using JetBrains.Application.BuildScript.Application;
using JetBrains.Application.Environment;
using JetBrains.dotTrace.Configuration2Xml.Templates;
using JetBrains.DotTrace.DataStructures;
using JetBrains.Lifetimes;
using JetBrains.Util;
using JetBrains.dotTrace.Configuration2Xml.resources;

namespace JetBrains.dotTrace.Configuration2Xml.Descriptors
{
  [EnvironmentComponent]
  public class Configuration2XmlHostProductInfo : DotTraceBaseProductInfo
  {
    public Configuration2XmlHostProductInfo(Lifetime lifetime, HostInfo hostInfo, ApplicationPackages apppkgs, ILogger logger) : base(lifetime, hostInfo, apppkgs, logger)
    {
    }

    public override string ProductPresentableName
    {
      get { return "dotTrace Configuration2Xml"; }
    }

    public override Icon ProductIcon
    {
      // The resource bytes are converted to a ByteArrayIcon and then to an Icon. This relies on
      // the explicit conversions that those types define.
      get { return (Icon)(ByteArrayIcon)Resources.ProductIcon; }
    }
  }
}
