/*
 * Backs a notification control that shows a typed message with clickable link ranges. Message,
 * LinksInfo, NotificationType and the three link brushes are dependency properties, so bindings
 * can drive them. Setting Message clears LinksInfo, so callers must set the message before its
 * links. The attached InlineList property lets a TextBlock take a whole sequence of Inline
 * objects, such as the list NotificationToInlineListConverter builds from Message and LinksInfo,
 * and replaces the block's content with it.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace JetBrains.dotCover.Interactive.Presentation.Controls.Notifications
{
  public partial class NotificationLabel : UserControl
  {
    public NotificationLabel()
    {
      InitializeComponent();
    }

    public NotificationType NotificationType
    {
      get { return (NotificationType)GetValue(NotificationTypeProperty); }
      set { SetValue(NotificationTypeProperty, value); }
    }

    public string Message
    {
      get { return (string)GetValue(MessageProperty); }
      set { SetValue(MessageProperty, value); }
    }

    /// <summary>
    /// Link ranges are character offsets into the old text, so they are dropped whenever the text
    /// changes. Setting Message after LinksInfo therefore wipes the links, and the order of
    /// assignment matters.
    /// </summary>
    private static void OnMessagePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      ((NotificationLabel) d).LinksInfo = null;
    }

    public IList<NotificationLinkInfo> LinksInfo
    {
      get { return (IList<NotificationLinkInfo>)GetValue(LinksInfoProperty); }
      set { SetValue(LinksInfoProperty, value); }
    }

    public Brush LinkForeground
    {
      get { return (Brush)GetValue(LinkForegroundProperty); }
      set { SetValue(LinkForegroundProperty, value); }
    }

    public Brush HoverLinkForeground
    {
      get { return (Brush)GetValue(HoverLinkForegroundProperty); }
      set { SetValue(HoverLinkForegroundProperty, value); }
    }

    public Brush PressedLinkForeground
    {
      get { return (Brush)GetValue(PressedLinkForegroundProperty); }
      set { SetValue(PressedLinkForegroundProperty, value); }
    }

    /// <summary>
    /// Accessor pair for the attached InlineList property; a TextBlock's inline content is
    /// read-only as a whole, so this property is the way to assign it in one step.
    /// </summary>
    public static void SetInlineList(TextBlock textBlock, IEnumerable<Inline> value)
    {
      textBlock.SetValue(InlineListProperty, value);
    }

    public static IEnumerable<Inline> GetInlineList(TextBlock textBlock)
    {
      return (IEnumerable<Inline>)textBlock.GetValue(InlineListProperty);
    }

    /// <summary>
    /// Ignores anything that is not a TextBlock. Otherwise it clears the existing inlines before
    /// adding the new ones, so a null or non-Inline value leaves the block empty instead of keeping
    /// stale text. Each inline is added in enumeration order.
    /// </summary>
    private static void OnInlineListPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var textBlock = d as TextBlock;
      if (textBlock == null)
        return;

      textBlock.Inlines.Clear();
      var inlineList = e.NewValue as IEnumerable<Inline>;
      if (inlineList == null)
        return;

      foreach (var inline in inlineList)
      {
        textBlock.Inlines.Add(inline);
      }
    }

    #region Dependency Properties

    public static readonly DependencyProperty NotificationTypeProperty =
      DependencyProperty.Register("NotificationType", typeof(NotificationType), typeof(NotificationLabel));

    public static readonly DependencyProperty MessageProperty =
      DependencyProperty.Register("Message", typeof(string), typeof(NotificationLabel), new PropertyMetadata(null, OnMessagePropertyChanged));

    public static readonly DependencyProperty LinksInfoProperty =
      DependencyProperty.Register("LinksInfo", typeof(IList<NotificationLinkInfo>), typeof(NotificationLabel));

    /// <summary>
    /// Default link brushes: blue normally, yellow-green on hover and red when pressed. Each is a
    /// single brush in static metadata, shared by every NotificationLabel that does not set its
    /// own. AffectsRender makes a change repaint the control.
    /// </summary>
    public static readonly DependencyProperty LinkForegroundProperty =
      DependencyProperty.Register("LinkForeground", typeof(Brush), typeof(NotificationLabel), new FrameworkPropertyMetadata(new SolidColorBrush(Colors.Blue), FrameworkPropertyMetadataOptions.AffectsRender));

    public static readonly DependencyProperty HoverLinkForegroundProperty =
      DependencyProperty.Register("HoverLinkForeground", typeof(Brush), typeof(NotificationLabel), new FrameworkPropertyMetadata(new SolidColorBrush(Colors.YellowGreen), FrameworkPropertyMetadataOptions.AffectsRender));

    public static readonly DependencyProperty PressedLinkForegroundProperty =
      DependencyProperty.Register("PressedLinkForeground", typeof(Brush), typeof(NotificationLabel), new FrameworkPropertyMetadata(new SolidColorBrush(Colors.Red), FrameworkPropertyMetadataOptions.AffectsRender));

    /// <summary>
    /// Registered as attached, not as a normal property, so it can be set on any TextBlock. The
    /// change callback is what copies the sequence into the block's Inlines.
    /// </summary>
    public static readonly DependencyProperty InlineListProperty =
      DependencyProperty.RegisterAttached("InlineList", typeof(IEnumerable<Inline>), typeof(NotificationLabel), new PropertyMetadata(null, OnInlineListPropertyChanged));

    #endregion
  }
}
