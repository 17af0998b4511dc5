/*
 * Immutable descriptor of a tool window: its identifier, display text and help topic, set once in
 * the constructor.
 */
using JetBrains.Application.Help;
using JetBrains.Application.UI.ToolWindowManagement;

namespace JetBrains.Platform.VisualStudio.Protocol.Frontend.UI {

	public sealed class ToolWindowDescriptorPoco {
    public ToolWindowId Id { get; }
		public string Text { get; }
    public HelpId HelpTopic { get; }

    public ToolWindowDescriptorPoco(ToolWindowId id, string text, HelpId helpTopic) {
      Id = id;
      Text = text;
      HelpTopic = helpTopic;
    }
  }

}
