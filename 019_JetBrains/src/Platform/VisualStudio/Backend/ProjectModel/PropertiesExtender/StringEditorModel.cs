/*
 * Holds the title, description and text that StringEditor's dialog window shows and edits.
 */
namespace Platform.VisualStudio.Backend.ProjectModel.PropertiesExtender
{
    public class StringEditorModel
    {
        public string Title { get; set; }
        public string Description { get; set; }
        public string Value { get; set; }
    }
}
