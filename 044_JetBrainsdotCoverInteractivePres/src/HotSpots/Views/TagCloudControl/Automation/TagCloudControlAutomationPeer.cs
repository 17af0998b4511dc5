/*
 * Exposes the tag cloud control to UI Automation as a list. Its children are made on demand from
 * the control's ItemsSource, one lightweight peer per tag, identified by position. UpdateChildren
 * must be called after the tags change, because the child peers stay cached until reset. Each tag
 * peer reports keyboard focus when its index is the control's highlighted index, and takes enabled
 * and offscreen from the owner; it has no patterns, children or bounds of its own.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Automation.Peers;

namespace JetBrains.dotCover.Interactive.Presentation.HotSpots.Views.TagCloudControl.Automation
{
  /// <summary>
  /// The tag cloud as accessibility clients see it: a list whose items are its tags, the highlighted one selected.
  /// </summary>
  public class TagCloudControlAutomationPeer : FrameworkElementAutomationPeer
  {
    public TagCloudControlAutomationPeer(TagCloudControl owner) : base(owner)
    {
    }

    /// <summary>Makes the tags' peers again, after the tags changed.</summary>
    public void UpdateChildren()
    {
      // Clears the cached child peers before announcing the change, so clients that ask again get
      // peers for the new tags.
      ResetChildrenCache();
      RaiseAutomationEvent(AutomationEvents.StructureChanged);
    }

    protected override AutomationControlType GetAutomationControlTypeCore() => AutomationControlType.List;

    protected override string GetClassNameCore() => nameof(TagCloudControl);

    protected override List<AutomationPeer> GetChildrenCore()
    {
      var owner = (TagCloudControl) Owner;
      // With no items source the list of children is empty rather than null.
      return owner.ItemsSource == null
        ? new List<AutomationPeer>()
        : owner.ItemsSource.Select((tag, index) => (AutomationPeer) new TagAutomationPeer(owner, tag, index)).ToList();
    }

    /// <summary>A tag of the cloud: a list item named by its text.</summary>
    private sealed class TagAutomationPeer : AutomationPeer
    {
      private readonly TagCloudControl myOwner;
      private readonly ITag myTag;
      private readonly int myIndex;

      public TagAutomationPeer(TagCloudControl owner, ITag tag, int index)
      {
        myOwner = owner;
        myTag = tag;
        myIndex = index;
      }

      protected override string GetNameCore() => myTag.Text;
      protected override AutomationControlType GetAutomationControlTypeCore() => AutomationControlType.ListItem;
      protected override string GetClassNameCore() => "Tag";
      /// <summary>
      /// The id depends only on position, so after a change the tag at the same index has the same
      /// id.
      /// </summary>
      protected override string GetAutomationIdCore() => "Tag" + myIndex;
      /// <summary>
      /// Focus follows the highlight: only the tag at HighlightedTagIndex reports having it,
      /// although no tag can take focus.
      /// </summary>
      protected override bool HasKeyboardFocusCore() => myOwner.HighlightedTagIndex == myIndex;
      protected override bool IsKeyboardFocusableCore() => false;
      protected override bool IsEnabledCore() => myOwner.IsEnabled;
      /// <summary>
      /// A tag is offscreen exactly when the whole control is not visible.
      /// </summary>
      protected override bool IsOffscreenCore() => !myOwner.IsVisible;
      protected override bool IsContentElementCore() => true;
      protected override bool IsControlElementCore() => true;
      protected override bool IsPasswordCore() => false;
      protected override bool IsRequiredForFormCore() => false;
      protected override string GetAcceleratorKeyCore() => string.Empty;
      protected override string GetAccessKeyCore() => string.Empty;
      protected override string GetHelpTextCore() => string.Empty;
      protected override string GetItemStatusCore() => string.Empty;
      protected override string GetItemTypeCore() => string.Empty;
      protected override AutomationPeer GetLabeledByCore() => null;
      protected override AutomationOrientation GetOrientationCore() => AutomationOrientation.None;
      /// <summary>
      /// Tags report no bounds and no clickable point: an empty rectangle and a NaN point.
      /// </summary>
      protected override Rect GetBoundingRectangleCore() => Rect.Empty;
      protected override Point GetClickablePointCore() => new Point(double.NaN, double.NaN);
      protected override List<AutomationPeer> GetChildrenCore() => null;
      /// <summary>
      /// No control patterns are returned, so clients have no pattern through which to act on a
      /// tag.
      /// </summary>
      public override object GetPattern(PatternInterface patternInterface) => null;
      protected override void SetFocusCore()
      {
      }
    }
  }
}
