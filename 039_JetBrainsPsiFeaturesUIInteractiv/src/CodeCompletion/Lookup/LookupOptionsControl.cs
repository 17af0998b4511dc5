/*
 * Draws a vertical list of lookup options as checkboxes bound to boolean options and colored text
 * lines for conflicts, and lets the user toggle the checkboxes with the mouse or an Alt shortcut.
 * SetOptions wraps each ILookupOption in an OptionInfo through GetInfo, dropping unrecognized
 * kinds, and LoadOptions then measures the wrappers and stacks them top to bottom. Painting, key
 * and mouse handling all go to these wrappers, with a hit test on each wrapper's Rect picking the
 * one under the pointer. The preferred size comes from the measured rectangles, so it is zero
 * until options are set.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using JetBrains.Annotations;
using JetBrains.Interop.WinApi;
using JetBrains.MelbeTra.Feature.Services.CodeCompletion.Infrastructure.LookupSessionOptions;
using JetBrains.MelbeTra.Feature.Services.Refactorings;
using JetBrains.UI;
using JetBrains.UI.RichText;
using JetBrains.Util;

namespace JetBrains.PsiFeatures.UIInteractive.Core.CodeCompletion.Lookup
{
  public class LookupOptionsControl : Control
  {
    /// <summary>
    /// Win32 result for WM_MOUSEACTIVATE that tells the system not to activate the window on a
    /// click.
    /// </summary>
    const int MA_NOACTIVATE = 3;

    [NotNull]
    readonly Func<JetBrains.MelbeTra.Feature.Services.Lookup.LookupWindowOptions> myGetOptions;
    JetBrains.MelbeTra.Feature.Services.Lookup.LookupWindowRenderOptions myRenderOptions;
    Font myFont;
    ObservableCollection<ILookupOption> myLookupOptions;
    List<OptionInfo> myOptionInfo;

    public LookupOptionsControl([NotNull] Func<JetBrains.MelbeTra.Feature.Services.Lookup.LookupWindowOptions> getOptions)
    {
      myGetOptions = getOptions;
    }

    public JetBrains.MelbeTra.Feature.Services.Lookup.LookupWindowRenderOptions RenderOptions
    {
      get
      {
        var options = myGetOptions();
        // Caches the first non-null value. While the delegate yields null, every read calls it
        // again.
        return myRenderOptions ?? (myRenderOptions = options?.RenderOptions);
      }
    }

    public Font LookupFont
    {
      get
      {
        var options = myGetOptions();
        return myFont ?? (myFont = options?.LookupFont);
      }
    }

    public ObservableCollection<ILookupOption> LookupOptions
    {
      get { return myLookupOptions ?? (myLookupOptions = new ObservableCollection<ILookupOption>()); }
      private set { myLookupOptions = value; }
    }

    /// <summary>
    /// The first call adopts the given collection itself. Later calls copy its items into the
    /// existing collection instead.
    /// </summary>
    public void SetOptions(ObservableCollection<ILookupOption> value)
    {
      if (myLookupOptions == null)
      {
        myLookupOptions = value;
      }
      else
      {
        LookupOptions.Clear();
        LookupOptions.AddRange(value);
      }

      // Any change to the collection rebuilds the wrappers from scratch, so measured rectangles
      // and checkbox states are recreated and laid out again.
      LookupOptions.CollectionChanged += (e, o) =>
      {
        myOptionInfo = LookupOptions.Select(OptionInfo.GetInfo).WhereNotNull().ToList();
        LoadOptions();
      };
      myOptionInfo = LookupOptions.Select(OptionInfo.GetInfo).WhereNotNull().ToList();
      LoadOptions();
    }

    /// <summary>
    /// Returns true when there is nothing to handle: no option, or more than one, contains the
    /// point. It returns false only when exactly one option was found and placed in
    /// selectedCheckBox.
    /// </summary>
    bool GetOptionInfo(Point pos, out OptionInfo selectedCheckBox)
    {
      var collection = myOptionInfo.Where(oI => oI.Rect.Contains(pos));
      selectedCheckBox = null;

      var optionInfos = collection.AsArray();
      if (optionInfos.IsNullOrEmpty() || !optionInfos.IsSingle())
      {
        return true;
      }

      selectedCheckBox = optionInfos.FirstOrDefault();
      return selectedCheckBox == null;
    }

    /// <summary>
    /// Options are stacked from the client top. Each one is placed at the running y, which then
    /// grows by its height, so rows of height 23 and 23 start at y=0 and y=23.
    /// </summary>
    void LoadOptions()
    {
      var graphics = CreateGraphics();
      var y = ClientRectangle.Location.Y;
      var x = ClientRectangle.Location.X;

      foreach (var optionInfo in myOptionInfo)
      {
        optionInfo.Font = Font;
        optionInfo.Load(graphics, x, y, RenderOptions);
        y += optionInfo.Rect.Height;
      }

      graphics.Dispose();
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      if (myOptionInfo != null)
      {
        foreach (var optionInfo in myOptionInfo)
        {
          optionInfo.Font = Font;
          optionInfo.Paint(e);
        }
      }

      base.OnPaint(e);
    }

    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
      // A stored shortcut is compared with Alt added, so an option with shortcut A reacts to
      // Alt+A. A match consumes the key.
      var option = myOptionInfo.Where(o => (o.Shortcut | Keys.Alt) == keyData).FirstOrDefault();
      if (option != null)
      {
        option.ExecuteShortcut();
        return true;
      }

      return base.ProcessCmdKey(ref msg, keyData);
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
      base.OnMouseDown(e);
      OptionInfo selectedCheckBox;
      if (GetOptionInfo(e.Location, out selectedCheckBox))
        return;
      selectedCheckBox.OnMouseDown();
      Invalidate();
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
      base.OnMouseUp(e);
      OptionInfo selectedCheckBox;
      if (GetOptionInfo(e.Location, out selectedCheckBox))
        return;
      selectedCheckBox.OnMouseUp();
      Invalidate();
    }

    protected override void OnMouseHover(EventArgs e)
    {
      base.OnMouseHover(e);
      // Hover events carry no location, so the screen cursor position is converted to client
      // coordinates.
      var pos = PointToClient(Cursor.Position);
      OptionInfo selectedCheckBox;
      if (GetOptionInfo(pos, out selectedCheckBox))
        return;
      selectedCheckBox.OnMouseHover();
      Invalidate();
    }

    public int GetPreferredWidth()
    {
      if (myOptionInfo.IsNullOrEmpty()) return 0;
      // Width is the widest row plus MARGIN; for rows 80 and 100 wide this gives 104. Height,
      // below, is the sum of the row heights plus MARGIN.
      return myOptionInfo.Select(oI => oI.Rect.Width).Max() + OptionInfo.MARGIN;
    }

    public int GetPreferredHeight()
    {
      if (myOptionInfo.IsNullOrEmpty()) return 0;
      return myOptionInfo.Select(oI => oI.Rect.Height).Sum() + OptionInfo.MARGIN;
    }

    protected override void WndProc(ref Message m)
    {
      switch ((WindowsMessages) m.Msg)
      {
        case WindowsMessages.WM_MOUSEACTIVATE:
          // Answering MA_NOACTIVATE without calling the base keeps clicks from activating this
          // window.
          m.Result = (IntPtr) MA_NOACTIVATE;
          return;
      }

      base.WndProc(ref m);
    }
  }

  /// <summary>
  /// Base for one drawn row. Rect is the whole row, used for hit tests and stacking, and TextRect
  /// is where the text is drawn. Both are set by Load.
  /// </summary>
  abstract class OptionInfo
  {
    public static int MARGIN = 4;
    protected Keys myShortcut;

    public abstract void Paint(PaintEventArgs e);

    public abstract void Load(Graphics graphics, int start, int wholeRectangleHeight,
      JetBrains.MelbeTra.Feature.Services.Lookup.LookupWindowRenderOptions renderOptions);

    public Rectangle TextRect { get; set; }
    public Rectangle Rect { get; set; }
    public string Text { get; set; }
    public Font Font { get; set; }
    public Color TextColor { get; set; }

    public Keys Shortcut
    {
      get { return myShortcut; }
    }

    public virtual void ExecuteShortcut()
    {
    }

    public virtual void OnMouseDown()
    {
    }

    public virtual void OnMouseUp()
    {
    }

    /// <summary>
    /// Maps the two known option types to their wrappers and returns null for anything else, which
    /// SetOptions filters out.
    /// </summary>
    public static OptionInfo GetInfo(ILookupOption lookupOption)
    {
      if (lookupOption is BoolOption)
        return new BoolOptionInfo((BoolOption) lookupOption);
      if (lookupOption is ConflictOption)
        return new ConflictOptionInfo((ConflictOption) lookupOption);
      return null;
    }

    public virtual void OnMouseHover()
    {
    }
  }

  class BoolOptionInfo : OptionInfo
  {
    readonly BoolOption myLookupOption;

    public BoolOptionInfo(BoolOption lookupOption)
    {
      if (lookupOption == null) return;
      myLookupOption = lookupOption;
      Text = lookupOption.Text;
      IsHovered = false;

      CheckBoxState = Selected ? CheckBoxState.CheckedNormal : CheckBoxState.UncheckedNormal;

      // The shortcut is the character after a single '&'. For "Show &all" the split gives "all",
      // whose 'a' parses case-insensitively to Keys.A. With no '&' or several, the shortcut stays
      // Keys.None.
      var split = Text.Split('&');

      if (split.Count() == 2)
      {
        if (!Enum.TryParse(split[1].First().ToString(), true, out myShortcut))
          myShortcut = Keys.None;
      }
    }

    public override void Paint(PaintEventArgs e)
    {
      var textRectangle = TextRect;
      // With MARGIN 4, the glyph is drawn 2 pixels right of and 4 pixels below the row's top-left.
      var size = new Size(MARGIN / 2, MARGIN);

      CheckBoxRenderer.DrawCheckBox(e.Graphics, (Rect.Location + size), CheckBoxState);

      var renderParams = new RenderParams();
      renderParams.Font = Font;
      renderParams.OverrideForegroundColor = TextColor;

      TextRenderer.DrawText(e.Graphics, Text, Font, textRectangle.Location, TextColor);
    }

    /// <summary>
    /// glyphLocationStart is the row's x and wholeRectangleHeight its top y. Layout happens only
    /// while TextRect is still empty.
    /// </summary>
    public override void Load(Graphics graphics, int glyphLocationStart, int wholeRectangleHeight,
      JetBrains.MelbeTra.Feature.Services.Lookup.LookupWindowRenderOptions renderOptions)
    {
      if (TextRect.IsEmpty)
      {
        var glyphSize = CheckBoxRenderer.GetGlyphSize(graphics, CheckBoxState);
        var measureText = TextRenderer.MeasureText(Text, Font);
        // Example: glyph 13 wide, text 60x15, start (0,0). TextRect is then at (15,4) with size
        // 64x19, and Rect is (0,0) with size 77x19.
        var textLocation = new Point(glyphLocationStart + glyphSize.Width + MARGIN / 2,
          wholeRectangleHeight + MARGIN);
        var textSize = measureText + new Size(MARGIN, MARGIN);
        TextRect = new Rectangle(textLocation, textSize);

        textSize += new Size(glyphSize.Width, 0);
        Rect = new Rectangle(glyphLocationStart, wholeRectangleHeight, textSize.Width, textSize.Height);

        if (renderOptions != null)
          TextColor = renderOptions.ItemForeground;
      }
    }

    /// <summary>
    /// Shows the hot glyph matching the current value.
    /// </summary>
    public override void OnMouseHover()
    {
      if (!Selected)
      {
        CheckBoxState = CheckBoxState.UncheckedHot;
        return;
      }

      CheckBoxState = CheckBoxState.CheckedHot;
    }

    public override void ExecuteShortcut()
    {
      Selected = !Selected;
    }

    /// <summary>
    /// Shows the pressed glyph matching the current value.
    /// </summary>
    public override void OnMouseDown()
    {
      if (Selected)
      {
        CheckBoxState = CheckBoxState.CheckedPressed;
        return;
      }

      CheckBoxState = CheckBoxState.UncheckedPressed;
    }

    /// <summary>
    /// Sets the normal glyph for the opposite value before flipping Selected, so after release the
    /// glyph matches the new value.
    /// </summary>
    public override void OnMouseUp()
    {
      if (Selected)
        CheckBoxState = CheckBoxState.UncheckedNormal;
      else
        CheckBoxState = CheckBoxState.CheckedNormal;

      Selected = !Selected;
    }

    /// <summary>
    /// Reads and writes straight through the bound option's value, so the checked state lives in
    /// the option, not in this wrapper.
    /// </summary>
    public bool Selected
    {
      get { return myLookupOption.Value.Value; }
      set { myLookupOption.Value.Value = value; }
    }

    public bool IsHovered { get; set; }
    public CheckBoxState CheckBoxState { get; set; }
  }

  /// <summary>
  /// Text-only row. Its color comes from severity: ERROR is drawn IndianRed and any other severity
  /// Khaki.
  /// </summary>
  class ConflictOptionInfo : OptionInfo
  {
    public ConflictOptionInfo(ConflictOption lookupOption)
    {
      Text = lookupOption.Text;
      TextColor = lookupOption.Severity != ConflictSeverity.ERROR
        ? Color.Khaki
        : Color.IndianRed;
    }

    public override void Paint(PaintEventArgs e)
    {
      var textRectangle = TextRect;
      var size = new Size(MARGIN / 2, MARGIN);
      TextRenderer.DrawText(e.Graphics, Text, Font, TextRect.Location, TextColor);
    }

    /// <summary>
    /// There is no glyph, so the text starts at the row's x, MARGIN below its top, padded by MARGIN
    /// both ways.
    /// </summary>
    public override void Load(Graphics graphics, int start, int wholeRectangleHeight, JetBrains.MelbeTra.Feature.Services.Lookup.LookupWindowRenderOptions renderOptions)
    {
      if (TextRect.IsEmpty)
      {
        var measureText = TextRenderer.MeasureText(Text, Font);
        var textLocation = new Point(start, wholeRectangleHeight + MARGIN);
        var textSize = measureText + new Size(MARGIN, MARGIN);
        TextRect = new Rectangle(textLocation, textSize);

        Rect = new Rectangle(start, wholeRectangleHeight, textSize.Width, textSize.Height);
      }
    }
  }
}
