/*
 * A 14-pixel-wide vertical navigation strip with an up button near its top edge and a down button
 * near its bottom edge. The up button is hidden on the first signature and the down button on the
 * last, and the preferred height grows or shrinks to match.
 */
using System.Drawing;
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.Components.Theming;
using JetBrains.UI.Controls.Utils;
using JetBrains.Util.NetFX.Media.Colors;

namespace JetBrains.PsiFeatures.UIInteractive.Core.ParameterInfo
{
  public class UpDownNavigationControl : NavigationControlBase
  {
    public UpDownNavigationControl(IActionManager actionManager, IUIApplication uiapp)
      : base(actionManager, uiapp)
    {
      Size = CalculateDesiredSize();

      BackColor = uiapp.Theming.GetCurrentColorTheme().GetColor(ParameterInfoThemeColor.ParameterInfoActiveBackground).ToWinFormsColor();
      ForeColor = uiapp.Theming.GetCurrentColorTheme().GetColor(ParameterInfoThemeColor.ParameterInfoActiveForeground).ToWinFormsColor();
    }


    protected override void UpdateControls()
    {
      CalculateDesiredSize();
      // A button is hidden by giving it zero size at (-1, -1).
      if (IsFirst)
        myUpButton.SetControlBounds(new Point(-1, -1), Size.Empty);
      else
        myUpButton.SetControlBounds(new Point(2, 2), ourButtonSize);

      if (IsLast)
        myDownButton.SetControlBounds(new Point(-1, -1), Size.Empty);
      else
        myDownButton.SetControlBounds(new Point(2, Height - 2 - 10), ourButtonSize);
    }

    /// <summary>
    /// Each visible button adds 12 pixels, and 2 more separate them when both are shown. A middle
    /// signature therefore gets 26 pixels, matching GetMaximumSize, while the first or last gets
    /// 12.
    /// </summary>
    public override Size GetPreferredSize(bool isFirst, bool isLast)
    {
      var height = 0;

      if (!isFirst) height += 12;
      if (!isLast) height += 12;

      if (!isFirst && !isLast) height += 2;

      return new Size(14, height);
    }

    public Size GetMaximumSize()
    {
      return new Size(14, 26);
    }
  }
}
