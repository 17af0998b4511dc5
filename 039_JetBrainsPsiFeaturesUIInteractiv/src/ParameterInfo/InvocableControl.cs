/*
 * Measures and paints one invocable candidate for a parameter-info list: its signature with the
 * active parameter in bold and, when extended, its description plus the active parameter's
 * description beneath it. The constructor takes the description, obsolete text and parameter infos
 * from the candidate. The raw signature is fetched from the candidate on first measurement, then
 * cloned, styled and wrapped for every rebuild. The ActiveParameter and NamedArguments setters,
 * IsEnabled and the requested widths decide which of the layered caches get reused. Callers
 * measure with GetPreferredSize or GetSignatureHeight, set Rectangle, then call Paint, which lays
 * text out against Width.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows;
using System.Windows.Forms;
using JetBrains.Annotations;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Components.Theming;
using JetBrains.MelbeTra.Feature.Services.ParameterInfo;
using JetBrains.Util;
using JetBrains.Util.Interop;
using JetBrains.Util.Logging;
using JetBrains.Util.Media;
using JetBrains.Util.NetFX.Interop;
using JetBrains.Util.NetFX.Interop.GraphicsContainers;
using JetBrains.Util.NetFX.Media.Colors;
using JetBrains.UI;
using JetBrains.UI.Extensions;
using JetBrains.UI.RichText;
using JetBrains.UI.Controls;
using Size = System.Drawing.Size;

namespace JetBrains.PsiFeatures.UIInteractive.Core.ParameterInfo
{
  public class InvocableControl
  {
    // MelbeTra disable InconsistentNaming
    readonly ICandidate myCandidate;
    readonly IColorThemeManager myThemeManager;
    /// <summary>
    /// Unstyled signature from the candidate; null until EvaluateSignatureText first runs, and
    /// reset by NamedArguments so the candidate is asked again with the new names.
    /// </summary>
    RichText mySignature;
    /// <summary>
    /// Offsets of each displayed parameter inside mySignature, indexed by ActiveParameter to pick
    /// the span to bold; filled by the same GetSignature call.
    /// </summary>
    TextRange[] myParameterRanges;
    readonly RichTextBlock myDescription;
    readonly ParamPresentationInfo[] myParameterInfos;
    readonly bool myIsObsolete;
    /// <summary>
    /// Index of the params-style parameter, negative when there is none; ActiveParameter clamps to
    /// it.
    /// </summary>
    readonly int myParamsParameterIndex;
    string[] myNamedArguments;
    /// <summary>
    /// Styled and wrapped signature cached by GetSignatureText together with mySignatureEnabled and
    /// myCachedParameter.
    /// </summary>
    RichTextBlock mySignatureText;
    /// <summary>
    /// Cached documentation block, valid only for myDocumentationWidth; setting it to null forces
    /// GetDescriptionTextBlock to rebuild.
    /// </summary>
    RichTextBlock myDocumentationText;
    int myActiveParameter = -1;
    /// <summary>
    /// Starts at int.MinValue so it differs from the initial ActiveParameter of -1.
    /// </summary>
    int myCachedParameter = int.MinValue;
    bool mySignatureEnabled;
    int myCachedMaxWidth = -1;
    int myDocumentationWidth;
    Rectangle myRectangle;
    DpiResolution myCachedResolution;
    Size myCachedPreferredSize = Size.Empty;
    bool myCachedExtended;
    /// <summary>
    /// Maps a displayed parameter index to an index in myParameterInfos; null until the signature
    /// has been fetched, in which case indices pass through unchanged.
    /// </summary>
    int[] myMapToOriginal;
    ExtensionMethodInfo myExtensionMethodInfo;
    readonly ParameterInfoSettings mySettings;
    readonly IShellLocks myShellLocks;

    // MelbeTra restore InconsistentNaming
    public bool IsExtended { get; set; }
    public bool IsEnabled { get; set; }
    // MelbeTra disable once MemberCanBePrivate.Global
    public JetRgbaColor ThemedActiveBackground => myThemeManager.CurrentTheme.Value.GetColor(ParameterInfoThemeColor.ParameterInfoActiveBackground);
    public JetRgbaColor ThemedActiveForeground => myThemeManager.CurrentTheme.Value.GetColor(ParameterInfoThemeColor.ParameterInfoActiveForeground);
    // MelbeTra disable once MemberCanBePrivate.Global
    public JetRgbaColor ThemedInactiveBackground => myThemeManager.CurrentTheme.Value.GetColor(ParameterInfoThemeColor.ParameterInfoInactiveBackground);
    public JetRgbaColor ThemedInactiveForeground => myThemeManager.CurrentTheme.Value.GetColor(ParameterInfoThemeColor.ParameterInfoInactiveForeground);
    public JetRgbaColor ThemedSeparator => myThemeManager.CurrentTheme.Value.GetColor(ParameterInfoThemeColor.ParameterInfoSeparator);

    // MelbeTra disable InconsistentNaming
    static JetRgbaColor OBSOLETE_COLOR(JetRgbaColor background) => background.GetContrastedForeground(JetRgbaColors.Gray);
    static JetRgbaColor DISABLED_COLOR(JetRgbaColor background) => background.GetContrastedForeground(JetRgbaColors.Gray);
    static JetRgbaColor EXT_METHOD_FIRST_PARAM_COLOR(JetRgbaColor background) => background.GetContrastedForeground(JetRgbaColors.Gray);
    static JetRgbaColor EXT_METHOD_THIS_COLOR(JetRgbaColor background) => background.GetContrastedForeground(JetRgbaColors.Blue);
    // MelbeTra restore InconsistentNaming

    public int ActiveParameter
    {
      get => myActiveParameter;
      set
      {
        // Arguments past a params parameter all stay on it: with params index 2, setting 5 stores
        // 2. A negative index disables the clamp.
        var newValue = myParamsParameterIndex >= 0 && value >= myParamsParameterIndex ? myParamsParameterIndex : value;
        if (myActiveParameter == newValue) return;
        myActiveParameter = newValue;
        // Only the documentation is dropped here; GetSignatureText notices the change by comparing
        // with myCachedParameter.
        myDocumentationText = null;
      }
    }

    public string[] NamedArguments
    {
      set
      {
        var isChanged = false;

        
        // The first assignment always counts as a change, so the signature cache is cleared at
        // least once.
        if (myNamedArguments == null) 
        {
          isChanged = true;
        }
        else if (myNamedArguments != value)
        {
          if (myNamedArguments.Length != value.Length) 
          {
            isChanged = true;
          }
          else
          {
            for (var i = 0; i < value.Length; i++)
            {
              if (myNamedArguments[i] != value[i])
              { 
                isChanged = true;
                break;
              }
            }
          }
        }

        if (!isChanged)
          return;

        myNamedArguments = value;
        // Clearing all three caches makes the next layout call GetSignature again with the new
        // argument names.
        mySignature = null;
        mySignatureText = null;
        myDocumentationText = null;
      }
    }

    public InvocableControl(ICandidate candidate, IColorThemeManager themeManager, ParameterInfoSettings settings, IShellLocks shellLocks)
    {
      myThemeManager = themeManager;
      mySettings = settings;
      myShellLocks = shellLocks;
      myCandidate = candidate;
      myIsObsolete = candidate.IsObsolete;
      mySignature = null;
      myDescription = candidate.GetDescription(settings);
      var obsolete = candidate.ObsoleteDescription;
      if (obsolete != null)
      {
        // With both a description and obsolete text, a new block holds the description lines first
        // and the obsolete lines after them.
        if (myDescription == null)
          myDescription = obsolete;
        else
        {
          var desc = new RichTextBlock();
          desc.AddLines(myDescription);
          desc.AddLines(obsolete);
          myDescription = desc;
        }
      }

      candidate.GetParametersInfo(out myParameterInfos, out myParamsParameterIndex);
    }

    public Rectangle Rectangle { get => myRectangle; set => myRectangle = value; }
    /// <summary>
    /// Width and Height keep the location and the other dimension.
    /// </summary>
    public int Width { get => myRectangle.Width; set => myRectangle = new Rectangle(myRectangle.Location, new Size(value, Height)); }
    public int Height { get => myRectangle.Height; set => myRectangle = new Rectangle(myRectangle.Location, new Size(Width, value)); }

    static readonly System.Windows.Size DOCUMENTATION_SPACE = new System.Windows.Size(10, 5);
    static readonly Thickness PADDING = new Thickness(3);

    /// <summary>
    /// Formats the signature at maxWidth less horizontal padding and adds padding above and below;
    /// Left is used vertically as PADDING is a uniform Thickness(3).
    /// </summary>
    public int GetSignatureHeight(IGraphicsContainer gc, int maxWidth, RenderParams renderParams, bool active)
    {
      var width = GetTextWidth(maxWidth, gc.Dpi());
      var signature = GetSignatureText(width, gc, renderParams, active);
      return GetTextSize(signature, gc, renderParams).Height + 2 * PADDING.ToWinFormsPadding(gc.Dpi()).Left;
    }

    /// <summary>
    /// If the padding converts to 3 pixels, a maxWidth of 300 leaves 294 for text.
    /// </summary>
    static int GetTextWidth(int maxWidth, DpiResolution dpi) => maxWidth - 2 * PADDING.ToWinFormsPadding(dpi).Left;

    /// <summary>
    /// The cached size is reused only if the signature exists, extended state, active parameter and
    /// DPI match, and the new maxWidth is no larger than the cached one yet still fits the cached
    /// width. Example: cached for 400 with width 250, a request of 300 reuses it, while 200 or 500
    /// recomputes.
    /// </summary>
    public Size GetPreferredSize(IGraphicsContainer gc, int maxWidth, RenderParams renderParams, bool active)
    {
      // MelbeTra disable once InvertIf
      if (mySignature != null
        && myCachedExtended == IsExtended && myCachedParameter == ActiveParameter
        && myCachedMaxWidth >= maxWidth && myCachedPreferredSize.Width <= maxWidth
        && myCachedResolution == gc.Dpi())
        return myCachedPreferredSize;

      myCachedMaxWidth = maxWidth;
      myCachedExtended = IsExtended;
      myCachedResolution = gc.Dpi();

      var textWidth = GetTextWidth(maxWidth, gc.Dpi());
      Size signatureSize = GetTextSize(GetSignatureText(textWidth, gc, renderParams, active), gc, renderParams);
      var padding = PADDING.ToWinFormsPadding(gc.Dpi());
      // Collapsed or without documentation, the size is just the padded signature.
      if (!IsExtended || !IsDocumentationAvailable())
        return myCachedPreferredSize = new Size(2 * padding.Left + signatureSize.Width, 2 * padding.Top + signatureSize.Height);


      Size descSize = GetTextSize(GetDescriptionTextBlock(textWidth, gc, renderParams), gc, renderParams);
      Size space = DOCUMENTATION_SPACE.ToWinFormsSize(gc.Dpi());

      // The description is indented by DOCUMENTATION_SPACE width, so the width is the larger of
      // the signature and the indented description; the height stacks signature, gap and
      // description.
      return myCachedPreferredSize = new Size(
        2 * padding.Left + Math.Max(signatureSize.Width, space.Width + descSize.Width),
        2 * padding.Top + signatureSize.Height + descSize.Height + space.Height);
    }

    public void Paint(IGraphicsContainer gc, bool isActive, bool drawSeparator, RenderParams renderParams)
    {
      Logger.Catch(() =>
        {
          // These hints are set before any text is drawn, so rich text colours contrast with the
          // background actually filled below.
          renderParams.NeutralForegroundColor = isActive ? ThemedActiveForeground : ThemedInactiveForeground;
          renderParams.ExpectedBackgroundColorHint = isActive ? ThemedActiveBackground : ThemedInactiveBackground;
          
          using (var backBrush = new SolidBrush(ColorsWinEx.ToWinFormsColor(isActive ? ThemedActiveBackground : ThemedInactiveBackground)))
            gc.Graphics.FillRectangle(backBrush, myRectangle);

          var rcInner = myRectangle;


          var padding = PADDING.ToWinFormsPadding(gc.Dpi());
          if (drawSeparator)
          {
            // The separator is a checkerboard-hatched line along the top edge, inset by the
            // padding, one DPI-scaled unit thick.
            using (var hatchBrush = new HatchBrush(HatchStyle.SmallCheckerBoard, ColorsWinEx.ToWinFormsColor(ThemedSeparator), Color.Transparent))
            using (var separatorPen = new Pen(hatchBrush, (float) new Thickness(1).ToWinFormsPadding(gc.Dpi()).Top))
            {
              gc.Graphics.DrawLine(separatorPen, myRectangle.Left + padding.Left, myRectangle.Top, myRectangle.Right - padding.Right, myRectangle.Top);
            }
          }

          rcInner.Y += padding.Top;
          rcInner.X += padding.Left;
          rcInner.Width -= 2 * padding.Left;
          rcInner.Height -= 2 * padding.Top;
          // Using the same width rule as GetPreferredSize lets GetSignatureText reuse the text
          // formatted during measurement when Width equals the measured maxWidth.
          var signatureWidthConstraint = GetTextWidth(Width, gc.Dpi());
          RichTextBlock signature = GetSignatureText(signatureWidthConstraint, gc, renderParams, isActive);
          var signatureHeight = RichTextBlockPainter.GetSize(signature, gc, renderParams).Height;

          var rect = new Rectangle(rcInner.X, rcInner.Y, rcInner.Width, signatureHeight);
          RichTextBlockPainter.Draw(signature, gc, rect, renderParams);

          var space = DOCUMENTATION_SPACE.ToWinFormsSize(gc.Dpi());
          if (IsExtended && IsDocumentationAvailable())
          {
            // The description starts below the signature plus the vertical gap and is shifted
            // right by the horizontal gap.
            signatureHeight += space.Height;
            var description = GetDescriptionTextBlock(Width, gc, renderParams);
            rcInner.Y += signatureHeight;
            rcInner.Height -= signatureHeight;

            rcInner.X += space.Width;
            RichTextBlockPainter.Draw(description, gc, rcInner, renderParams);
          }
        });
    }

    public Size GetTextSize(RichText text, IGraphicsContainer gc, RenderParams renderParams)
    {
      return RichTextPainter.GetSize(text, gc, renderParams);
    }


    public Size GetTextSize(RichTextBlock text, IGraphicsContainer gc, RenderParams renderParams)
    {
      return RichTextBlockPainter.GetSize(text, gc, renderParams);
    }

    /// <summary>
    /// Documentation is shown when the candidate has description lines or the active parameter has
    /// a non-empty description.
    /// </summary>
    bool IsDocumentationAvailable() => IsSignatureDescriptionAvailable() || IsParameterDescriptionAvailable();

    bool IsSignatureDescriptionAvailable()
    {
      return myDescription?.Lines?.Count > 0;
    }

    /// <summary>
    /// Converts ActiveParameter to an index in myParameterInfos: first through myMapToOriginal when
    /// the index is in range, then plus one when a valid extension-method first-parameter range is
    /// present. Example: active 0, map [1, 0] and a valid range give 2.
    /// </summary>
    int MapActiveParameter()
    {
      var parameter = ActiveParameter;
      if (myMapToOriginal != null && parameter < myMapToOriginal.Length && parameter >= 0)
        parameter = myMapToOriginal[parameter];
      if (myExtensionMethodInfo is { FirstParameterRange: { IsValid: true } })
        parameter++;
      return parameter;
    }


    bool IsParameterDescriptionAvailable()
    {
      var parameter = MapActiveParameter();
      // Guards both ends of the array and null entries, since the mapped index can be -1 or past
      // the end.
      return myParameterInfos.Length > parameter && parameter >= 0 && myParameterInfos[parameter] != null && !RichTextBlock.IsNullOrEmpty(myParameterInfos[parameter].Description);
    }

    /// <summary>
    /// Rebuilds when there is no text, IsEnabled or the active parameter changed, or the cached
    /// preferred width minus padding exceeds the new constraint. Example: cached width 300 gives
    /// 294 with 3-pixel padding, so a constraint of 250 reformats.
    /// </summary>
    RichTextBlock GetSignatureText(int widthConstrain, IGraphicsContainer gc, RenderParams renderParams, bool active)
    {
      if (mySignatureText == null 
        || mySignatureEnabled != IsEnabled
        || ActiveParameter != myCachedParameter
        || GetTextWidth(myCachedPreferredSize.Width, gc.Dpi()) > widthConstrain)
      {
       
        mySignatureText = EvaluateSignatureText(widthConstrain, gc, renderParams, active);
        mySignatureEnabled = IsEnabled;
        myCachedParameter = ActiveParameter;
      }

      return mySignatureText;
    }

    RichTextBlock EvaluateSignatureText(int widthConstrain, IGraphicsContainer gc, RenderParams renderParams, bool active)
    {
      if (mySignature == null)
      {
        // On the dispatcher thread, and not already inside the reentrancy guard, the candidate is
        // queried through ReentrancyGuard.Execute; otherwise it is called directly.
        if (myShellLocks.Dispatcher.CheckAccess() && !myShellLocks.ReentrancyGuard.IsExecuting)
        {
          myShellLocks.ReentrancyGuard.Execute("EvaluateSignatureText", () =>
          {
            mySignature = myCandidate.GetSignature(myNamedArguments, mySettings, out myParameterRanges, out myMapToOriginal, out myExtensionMethodInfo);
          });
        }
        else
        {
          mySignature = myCandidate.GetSignature(myNamedArguments, mySettings, out myParameterRanges, out myMapToOriginal, out myExtensionMethodInfo);
        }
      }

      // Styles go onto a clone so the cached mySignature stays unstyled for later rebuilds.
      var text = mySignature.Clone();
      var background = active ? ThemedActiveBackground : ThemedInactiveBackground;

      // MelbeTra disable once Substitute
      var activeParameter = ActiveParameter;
      // Highlight active parameter
      if (activeParameter >= 0 && myParameterRanges is { } && myParameterRanges.Length > activeParameter)
      {
        var range = myParameterRanges[activeParameter];

        // Bold covers the range from StartOffset to EndOffset of the active parameter.
        text.SetStyle(JetFontStyles.Bold, range.StartOffset, range.EndOffset - range.StartOffset);
      }

      if (myExtensionMethodInfo != null)
      {
        // The receiver parameter is greyed and the "this" keyword coloured only when the
        // first-parameter range is valid.
        if (myExtensionMethodInfo.FirstParameterRange is { IsValid: true } firstParamRange)
        {
          text.SetStyle(TextStyle.FromForeColor(EXT_METHOD_FIRST_PARAM_COLOR(background)), myExtensionMethodInfo.FirstParameterRange.StartOffset, myExtensionMethodInfo.FirstParameterRange.Length);
          if (myExtensionMethodInfo.ThisKeywordRange is { IsValid: true } thisKeywordRange)
          {
            text.SetStyle(TextStyle.FromForeColor(EXT_METHOD_THIS_COLOR(background)), myExtensionMethodInfo.ThisKeywordRange.StartOffset, myExtensionMethodInfo.ThisKeywordRange.Length);
          }
        }
      }

      // Grey out obsolete
      if (myIsObsolete)
        text.SetStyle(TextStyle.EffectStyle.Strikethrough, OBSOLETE_COLOR(background));

      // A disabled candidate has all its text recoloured, over the colours applied above.
      if (!IsEnabled)
        text.SetForeColor(DISABLED_COLOR(background));
      // The width passed in already lacks padding and this removes it once more: 300 becomes 294,
      // then 288. A negative result keeps the text as one unwrapped block.
      var max = widthConstrain - 2 * PADDING.ToWinFormsPadding(gc.Dpi()).Left;
      return max < 0 
        ? new RichTextBlock(text) 
        : RichTextBlockFormatter.Format(text, max, gc, renderParams);
    }

    /// <summary>
    /// Signature description first, then the active parameter's description; cached per width until
    /// an ActiveParameter or NamedArguments change clears it.
    /// </summary>
    RichTextBlock GetDescriptionTextBlock(int widthConstraint, IGraphicsContainer gc, RenderParams renderParams)
    {
      if (myDocumentationText == null || myDocumentationWidth != widthConstraint)
      {
        var result = new RichTextBlock(new RichTextBlockParameters(0));

        if (IsSignatureDescriptionAvailable())
          result.AddLines(GetDescriptionText(widthConstraint, gc, renderParams));

        if (IsParameterDescriptionAvailable())
          result.AddLines(GetParameterDescriptionText(widthConstraint, gc, renderParams));

        myDocumentationText = result;
        myDocumentationWidth = widthConstraint;
      }
      return myDocumentationText;
    }

    RichTextBlock GetDescriptionText(int maxWidth, IGraphicsContainer gc, RenderParams renderParams)
    {
      // Leaves room for the padding on both sides and the indent; below zero the description is
      // returned unwrapped.
      var spaceToSpareForParams = maxWidth - 2 * PADDING.ToWinFormsPadding(gc.Dpi()).Left - DOCUMENTATION_SPACE.ToWinFormsSize(gc.Dpi()).Width;
      return spaceToSpareForParams < 0
        ? new RichTextBlock(myDescription)
        : RichTextBlockFormatter.Format(
          new RichTextBlock(myDescription), spaceToSpareForParams, gc, renderParams);
    }

    RichTextBlock GetParameterDescriptionText(int maxWidth, IGraphicsContainer gc, RenderParams renderParams)
    {
      var result = new RichTextBlock(new RichTextBlockParameters(0));
      var activeParameter = MapActiveParameter();
      // Callers check IsParameterDescriptionAvailable first, so only the upper bound is rechecked
      // here.
      if (activeParameter >= myParameterInfos.Length)
        return result;

      var paramInfo = myParameterInfos[activeParameter];
      if (paramInfo == null)
        return result;


      result.AddLinesCloned(paramInfo.Description);
      // Returning before the prefix step avoids indexing Lines[0] of an empty block.
      if (result.IsNullOrEmpty())
        return result;

      var text = new RichText();

      // Builds an optional "[direction] " prefix in italics, then the bold parameter name followed
      // by ": ".
      if(paramInfo.Direction is {} direction )
        text.Append("[", TextStyle.Default)
          .Append(direction, new TextStyle(JetFontStyles.Italic))
          .Append("] ", TextStyle.Default);
      
      
      var paramName = paramInfo.Name?.Clone();
      if (paramName != null)
      {
        paramName.SetStyle(JetFontStyles.Bold);
        text.Append(paramName);
        text.Append(": ", new TextStyle(JetFontStyles.Bold));
      }

      // Only the first line gets the prefix; later lines of the description are left as they are.
      result.Lines[0].Prepend(text);

      // reformat lines
      if (maxWidth >= 0)
      {
        // Uses the same reserved space as GetDescriptionText; a negative maxWidth or result skips
        // wrapping.
        var spaceToSpareForParams = maxWidth - 2 * PADDING.ToWinFormsPadding(gc.Dpi()).Left - DOCUMENTATION_SPACE.ToWinFormsSize(gc.Dpi()).Width;
        if (spaceToSpareForParams >= 0)
          return RichTextBlockFormatter.Format(result, spaceToSpareForParams, gc, renderParams);
      }

      return result;
    }
  }
}
