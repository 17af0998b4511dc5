// Stand-in for the platform's local record of a product's update checks: which product was checked last, and when.
using System;
using JetBrains.Application;
using JetBrains.Common.Util.Updates;

namespace JetBrains.UI.Updates
{
  [ShellComponent]
  public class UpdatesLocalInfoManager
  {
    /// <summary>The product checked last; null before any check.</summary>
    public ProductDetails LastCheckedProduct { get; private set; }

    public DateTime LastCheckTime { get; private set; }

    /// <summary>Records a check of the product's updates, made now.</summary>
    public void RecordCheck(ProductDetails product)
    {
      LastCheckedProduct = product;
      LastCheckTime = DateTime.Now;
    }
  }
}
