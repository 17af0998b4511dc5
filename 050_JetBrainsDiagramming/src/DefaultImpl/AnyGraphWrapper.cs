using JetBrains.DataFlow;
using JetBrains.UI.Diagramming.API;
using JetBrains.Diagramming.Wrapper;

namespace JetBrains.Diagramming.DefaultImpl
{
	/// <summary>
	/// Concrete wrapper that adds nothing to its jalsaTro base; it exists so any diagram graph can be
	/// wrapped for display without a specialised subclass.
	/// </summary>
	public class AnyGraphWrapper : JalsaTroGraphWrapperBase
	{
		public AnyGraphWrapper(IDiagramGraph graph, Lifetime lifetime, IActionBarManager actionBarManager, IUIApplication uiApplication, IColorThemeManager colorThemeManager)
			: base(graph, lifetime, actionBarManager, uiApplication, colorThemeManager)
		{
		}
	}
}
