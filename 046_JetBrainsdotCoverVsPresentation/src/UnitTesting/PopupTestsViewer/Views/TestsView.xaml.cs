/*
 * Code-behind for the tests list that turns UI events into TestsViewModel commands. Double-click
 * or Enter on a row runs the navigate command for that row's test. Search box edits run the search
 * command, and a mouse-up on a row's details opener shows that test's exception in a popup
 * anchored beside the row. Each handler does nothing unless the DataContext is a TestsViewModel.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using JetBrains.Application.UI.Automation;
using JetBrains.Application.UI.Extensions;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.DataFlow;
using JetBrains.dotCover.Vs.Presentation.UnitTesting.PopupTestsViewer.ViewModels;
using JetBrains.UI.Controls.Misc;
using JetBrains.UI.Extensions;
using Anchoring = JetBrains.Application.UI.PopupLayout.Anchoring;

namespace JetBrains.dotCover.Vs.Presentation.UnitTesting.PopupTestsViewer.Views;

using TestViewModel = TestsViewModel.TestViewModel;

[View]
public partial class TestsView : IView<TestsViewModel>
{
    public TestsView()
    {
        InitializeComponent();

        this.WithAutomationObject<TestsViewModel, TestsView>((lifetime, viewModel, view) =>
        {
            // Whenever a search is not in progress, the list is measured again with unbounded size
            // at ContextIdle priority, after pending layout work.
            viewModel.SearchInProgress.WhenFalse(lifetime, _ =>
                DispatcherEx.BeginInvoke(Dispatcher, DispatcherPriority.ContextIdle,
                    () => myTestsListBox.Measure(new Size(double.MaxValue, double.MaxValue))));
        });
    }

    private void OnTestsListBoxItemMouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
        if (DataContext is not TestsViewModel viewModel) return;
        if (sender is not ListViewItem listViewItem) return;
        if (listViewItem.Content is not TestViewModel testViewModel) return;

        viewModel.NavigateToTestCommand.Execute(testViewModel);
    }

    private void OnTestsListBoxItemKeyDown(object sender, KeyEventArgs e)
    {
        // Only Return triggers navigation; other keys are left unhandled.
        if (e.Key != Key.Return) return;
        if (DataContext is not TestsViewModel viewModel) return;
        if (sender is not ListViewItem listViewItem) return;
        if (listViewItem.Content is not TestViewModel testViewModel) return;

        viewModel.NavigateToTestCommand.Execute(testViewModel);
    }

    private void OnSearchBoxTextChanged(object sender, EventArgs e)
    {
        if (DataContext is not TestsViewModel viewModel) return;
        // The command's CanExecute is checked with the same text, so rejected input never reaches
        // Execute.
        if (!viewModel.SearchCommand.CanExecute(mySearchBox.Text)) return;

        viewModel.SearchCommand.Execute(mySearchBox.Text);
    }

    private void OnDetailsOpenerMouseUp(object sender, MouseEventArgs e)
    {
        if (DataContext is not TestsViewModel viewModel) return;
        if (sender is not DependencyObject child) return;

        // The sender is a control inside the row, so the visual tree is walked up to the
        // ListViewItem that holds the test.
        var listViewItem = TryFindParent<ListViewItem>(child);
        var testViewModel = listViewItem?.Content as TestViewModel;

        // No popup for a test without exception text.
        if (testViewModel == null || string.IsNullOrEmpty(testViewModel.ExceptionText)) return;
        ShowTestException(viewModel, testViewModel.ExceptionText, listViewItem!);
    }

    private void ShowTestException(TestsViewModel parentViewModel, string exceptionText, UIElement anchorElement)
    {
        // This lifetime belongs to the exception popup once the command runs, and is ended here if
        // the command declines.
        var lifetimeDefinition = DataFlow.Lifetimes.Define(EternalLifetime.Instance);
        // use boundsOnScreen as a new form boundsOnScreen - (LeftTop, window.RightBottom)
        var anchorElementBoundsInScreenPixels = anchorElement.GetElementBoundsInScreenPixels();
        // The rectangle runs from the row's top-left to the view's right edge at the row's bottom.
        // A row at (100,200)-(300,220) inside a view whose right edge is at 500 gives
        // (100,200)-(500,220).
        var anchoringRect = new Rect(anchorElementBoundsInScreenPixels.TopLeft,
            new Point(this.GetElementBoundsInScreenPixels().Right, anchorElementBoundsInScreenPixels.Bottom));

        var anchoringRectDescriptor =
            new StaticAnchoringRect(lifetimeDefinition.Lifetime, anchoringRect);
        // Candidate placements relative to the anchoring rectangle, handed with it to the command.
        var dispositions = new[]
        {
            new Anchoring2D(Anchoring.FAR_OUTSIDE, Anchoring.NEAR_INSIDE),
            new Anchoring2D(Anchoring.FAR_OUTSIDE, Anchoring.FAR_INSIDE),
            new Anchoring2D(Anchoring.NEAR_OUTSIDE, Anchoring.NEAR_INSIDE),
            new Anchoring2D(Anchoring.NEAR_OUTSIDE, Anchoring.FAR_INSIDE),
            new Anchoring2D(Anchoring.FAR_OUTSIDE, Anchoring.CENTER),
            new Anchoring2D(Anchoring.NEAR_OUTSIDE, Anchoring.CENTER),
            new Anchoring2D(Anchoring.CENTER, Anchoring.CENTER)
        };
        var showTestExceptionCommandParameter = new TestsViewModel.ShowTestExceptionCommandParameter(lifetimeDefinition,
            exceptionText, anchoringRectDescriptor, dispositions);

        if (!parentViewModel.ShowTestExceptionCommand.CanExecute(showTestExceptionCommandParameter))
        {
            // Without this, a declined request would leave a lifetime under the eternal one that
            // nothing ends.
            lifetimeDefinition.Terminate();
            return;
        }

        parentViewModel.ShowTestExceptionCommand.Execute(showTestExceptionCommandParameter);
    }

    private static T? TryFindParent<T>(DependencyObject? child) where T : DependencyObject
    {
        // The search starts at the parent, so the child itself is never returned; a null result
        // means no ancestor of type T was found.
        var parentObject = VisualTreeHelper.GetParent(child);
        while (parentObject != null && parentObject is not T)
            // Going up the visual tree.
            parentObject = VisualTreeHelper.GetParent(parentObject);

        // Return the found parent object or null.
        return parentObject as T;
    }
}
