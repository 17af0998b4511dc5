/*
 * Code-behind for a XAML user control that only loads its markup.
 */
using System.Windows.Controls;

namespace JetBrains.Diagramming.Wrapper.UI
{
	public partial class NavigationArrows : UserControl
	{
		public NavigationArrows()
		{
			InitializeComponent();
		}
	}
}
