/*
 * Feeds the call-stack frames into a go-to-by-name popup as menu items and preselects the frame
 * that is currently active. The constructor sets the caption and watches items as they are added
 * to the model. ProvideItems turns each StackFrame into a JetPopupMenuItem through DescribeJpm,
 * Describe wraps that ready-made item, and Matches filters by the item's display text. A frame is
 * active when its address range equals the range held by GotoCallStackManager.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using JetBrains.Application.I18n;
using JetBrains.Application.UI.Controls.GotoByName;
using JetBrains.Application.UI.Controls.JetPopupMenu;
using JetBrains.Application.UI.Controls.JetPopupMenu.Detail;
using JetBrains.Application.UI.Icons.CommonThemedIcons;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.PsiFeatures.VisualStudio.Debugger.Resources;
using JetBrains.MelbeTra.Feature.Services.Navigation.Goto.Controllers;
using JetBrains.MelbeTra.Feature.Services.Navigation.Goto.ItemProviders;
using JetBrains.MelbeTra.Feature.Services.Occurrences;
using JetBrains.Text;
using JetBrains.Threading;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.CallStack
{
  public class GotoStackItemsProvider : GotoSortedItemsProvider<JetPopupMenuItem>
  {
    /// <summary>
    /// Frames in the order they are shown; each becomes one menu item in ProvideItems.
    /// </summary>
    readonly List<StackFrame> myFrames;
    readonly GotoCallStackManager myCallStackManager;

    public GotoStackItemsProvider([NotNull] Lifetime lifetime, [NotNull] GotoByNameModel model, List<StackFrame> frames, GotoCallStackManager callStackManager)
    {
      model.CaptionText.Value = Strings.CallStack_Text;

      // Passes the frame label to the base class as the text shown with the count of skipped
      // items.
      SetShowSkippedItemsCount(Strings.Frame_Text);
      myFrames = frames;
      myCallStackManager = callStackManager;
      // Nested in the provider's lifetime, so the add-watcher below ends when the popup's lifetime
      // ends or when the active frame is found, whichever comes first.
      var notPreselectedLifetimeDefinition = Lifetime.Define(lifetime);
      model.Items.AddRemove.Advise_Add(notPreselectedLifetimeDefinition.Lifetime, args =>
      {
        var stackFrame = args.Value.Key as StackFrame;
        var psysicalStackRange = myCallStackManager.ActivePsysicalStackRange.Value;
        // Frames are matched by address range, not by reference. The first added item whose range
        // equals the active one ends the watch, so later matching items never move the selection.
        if (stackFrame!=null && Equals(stackFrame.PsysicalRange, psysicalStackRange))
        {
          notPreselectedLifetimeDefinition.Terminate();
          // Count-1 is the index of the last item in the list at the moment of this add.
          model.SelectedIndex.BeginSetValue(lifetime, JetDispatcher.CurrentDispatcher, model.Items.Count-1);
        }
      });
    }

    protected override bool Matches(IIdentifierMatcher identifierMatcher, JetPopupMenuItem item)
    {
      return identifierMatcher.Matches(item.DisplayName.Text);
    }

    protected override IEnumerable<JetPopupMenuItem> ProvideItems()
    {
      return myFrames.Select(DescribeJpm);
    }

    protected override PresentableGotoItem Describe(JetPopupMenuItem item, IIdentifierMatcher identifierMatcher)
    {
      // Returns the menu item already built by DescribeJpm, so each filter pass does no new
      // presentation work.
      return new SelfPresentableGotoItem(null, null, jpm => item, false);
    }

    [NotNull]
    protected JetPopupMenuItem DescribeJpm([NotNull] StackFrame item)
    {
      // Only occurrence-backed items show this flag, as the arrow icon below; frames without an
      // occurrence look the same whether active or not.
      var isActive = Equals(myCallStackManager.ActivePsysicalStackRange.Value, new PsysicalStackRange(item.Frame.m_addrMin, item.Frame.m_addrMax));

      // Without an occurrence there is nothing to present, so the item shows only the raw debugger
      // function name with no style.
      if (item.Occurrence == null)
      {
        var menuItemDescriptor = new SimpleMenuItem(item.Frame.m_bstrFuncName.NON_LOCALIZABLE())
        {
          Style = MenuItemStyle.None
        };
        return new JetPopupMenuItem(item, menuItemDescriptor); 
      }
      var presentationOptions = GetPresentationOptions();

      var descriptor = OccurrencePresentationManager.Instance.DescribeOccurrence(item.Occurrence, presentationOptions);
      if (isActive)
        descriptor.Icon = CommonThemedIcons.Right.Id;
      return new JetPopupMenuItem(item, descriptor);
    }
    
    public override OccurrencePresentationOptions GetPresentationOptions()
    {
      return new OccurrencePresentationOptions
      {
        IconDisplayStyle = IconDisplayStyle.OnlyPositive,
        ContainerStyle = ContainerDisplayStyle.PathShortWithPathInTooltip,
        LocationStyle = GlobalLocationStyle.PathRelativeToSolutionWithModuleNameInTooltip,
        TextDisplayStyle = TextDisplayStyle.FqnMaxTrimTrailingParams
      };
    }
  }
}
