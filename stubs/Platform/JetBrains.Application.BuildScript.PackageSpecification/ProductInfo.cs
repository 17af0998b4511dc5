// Stand-in for the product's build system's description of a product, as its package's installer and about box present
// it.
using System;

namespace JetBrains.Application.BuildScript.PackageSpecification
{
  public sealed class ProductInfo
  {
    public DateTime SubscriptionCheckDate { get; set; }
    public string ProductTechnicalName { get; set; }
    public string ProductPresentableName { get; set; }
    public string ProductDetails { get; set; }
    public DateTime BuildDate { get; set; }
    public string ProductUrl { get; set; }
    public string ProductTwitterUrl { get; set; }
    public string ProductUrlEvaluate { get; set; }
    public string CompanyName { get; set; }
    public string CompanyNameLegal { get; set; }
    public string Version { get; set; }
    public string VersionMarketingString { get; set; }

    /// <summary>The product's icon, as a WPF drawing's XAML.</summary>
    public string Icon { get; set; }
  }
}
