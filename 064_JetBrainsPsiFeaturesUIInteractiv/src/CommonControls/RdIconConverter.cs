/*
 * A binding converter that turns a JetBrains.Rider.Model Icon into the image the shell's icon host
 * produces through UnTransform. Non-Icon values, including null, give null, and ConvertBack always
 * returns null.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using JetBrains.Application;
using JetBrains.IDE.UI;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.Rider.Model;

namespace JetBrains.PsiFeatures.UIInteractive.Refactorings.CommonUI.CommonControls
{
  public class RdIconConverter : IValueConverter
  {
    private readonly IconHostBase myIconHost;
    public RdIconConverter()
    {
      // This is resolved from the shell when the converter is constructed, so Shell.Instance must
      // exist by then.
      myIconHost = Shell.Instance.GetComponent<IconHostBase>();
    }
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      var icon = value as Icon;
      
      return icon == null ? null : myIconHost.UnTransform(icon);
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      return null;
    }
  }
}
