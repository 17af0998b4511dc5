/*
 * A themed navigation strip for the parameter-info list, with the down button at the left, the up
 * button at the right and an "i of n" caption between them. SetText stores the count and updates
 * the caption; UpdateControls places buttons and caption and applies theme colours. Its preferred
 * size is computed from the widest caption for the current count.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.Components.Theming;
using JetBrains.UI.Controls.Caption;
using JetBrains.UI.Controls.Utils;
using JetBrains.Util.Logging;
using JetBrains.Util.NetFX.Media.Colors;

namespace JetBrains.PsiFeatures.UIInteractive.Core.ParameterInfo
{
  internal class NavigationControlWithText : NavigationControlBase
  {
    readonly IUIApplication myUiapp;
    readonly CaptionText myText;

    int myNCandidates;

    public NavigationControlWithText(IActionManager actionManager, IUIApplication uiapp) : base(actionManager, uiapp)
    {
      myUiapp = uiapp;
      myText = new CaptionText("", this, true);
      // Whenever the caption's desired size changes, the desired size is recalculated.
      myText.DesiredSizeChanged += OnTextSizeChanged;

      Size = CalculateDesiredSize();
    }

    void OnTextSizeChanged(object sender, EventArgs e) => CalculateDesiredSize();

    public void SetText(int iCandidate, int nCandidates)
    {
      myNCandidates = nCandidates;

      // The index is shown 1-based: 0 of 3 candidates reads "1 of 3".
      myText.Text = $"{iCandidate + 1} of {nCandidates}";

      Invalidate();
    }

    protected override void UpdateControls()
    {
      CalculateDesiredSize();

      var left = 2;
      // MelbeTra disable once InconsistentNaming
      var right = Width - 2;

      const int margin = 10;
      // Buttons are centred vertically in the alignment height less the margin: a height of 20
      // puts them at 5.
      var buttonTop = (myAlignmentHeight - margin) / 2;
      _ = myUpButton.SetControlBounds(new Point(Width - margin - 2, buttonTop), ourButtonSize);
      right = myUpButton.Left - 2;

      _ = myDownButton.SetControlBounds(new Point(2, buttonTop), ourButtonSize);
      left = myDownButton.Right + 2;

      // The caption fills the gap between the buttons, with 2-pixel spacing each side, and is at
      // least the alignment height tall.
      myText.Rectangle = new Rectangle(left, 0, right - left, Math.Max(myAlignmentHeight, myText.DesiredSize.Height));

      BackColor = myUiapp.Theming.GetCurrentColorTheme().GetColor(ParameterInfoThemeColor.ParameterInfoInactiveBackground).ToWinFormsColor();
      myText.ForeColor = myUiapp.Theming.GetCurrentColorTheme().GetColor(ParameterInfoThemeColor.ParameterInfoInactiveForeground).ToWinFormsColor();
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      Logger.Catch(() =>
        {
          var graphics = e.Graphics;
          myText.Draw(graphics);

          base.OnPaint(e);
        });
    }

    public Size GetMaximumSize(int nCandidates)
    {
      // Digit count of nCandidates: 12 gives floor(log10 12) + 1 = 2, so "00 of 00" is measured; 0
      // or 1 gives one digit.
      var digits = nCandidates <= 1 ? 1 : (int) Math.Floor(Math.Log10(nCandidates)) + 1;
      var sampleText = new CaptionText(new string('0', digits) + " of " + new string('0', digits), this, true);
      var size = sampleText.DesiredSize;

      // Adds 28 pixels of horizontal room and keeps the height at least 14.
      return new Size(size.Width + 8 + 20, Math.Max(14, size.Height));
    }

    /// <summary>
    /// Sized from the count alone, so moving between candidates of the same list keeps the width
    /// steady.
    /// </summary>
    public override Size GetPreferredSize(bool isFirst, bool isLast) => GetMaximumSize(myNCandidates);
  }
}
