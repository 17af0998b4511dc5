/*
 * Presents a project folder group node for display. It supplies the node's name as text, the
 * folder's themed icon image, and a text brush built from the colour given at construction.
 * Dispose clears the node and presentation service references, so Text and Source are only usable
 * before disposal.
 */
using System;
using System.Windows.Media;
using JetBrains.Application.Icons;
using JetBrains.Application.UI.UIAutomation;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.Features.Diagramming.Types.TypeDiagrams.Graph;

namespace JetBrains.MelbeTra.Features.Diagramming.Types
{
    public class ProjectFolderNodeWrapper : AAutomation, IGroupNodeWrapper, IDisposable
    {
        private ProjectFolderGroupNode myProjectFolderGroupNode;
        private ProjectModelElementPresentationService myProjectModelElementPresentationService;
        private readonly IThemedIconManager myThemedIconManager;
        private readonly Brush myColor;

        public ProjectFolderNodeWrapper(ProjectFolderGroupNode projectFolderGroupNode,
            ProjectModelElementPresentationService projectModelElementPresentationService, IThemedIconManager themedIconManager, Color color)
        {
            myProjectFolderGroupNode = projectFolderGroupNode;
            myProjectModelElementPresentationService = projectModelElementPresentationService;
            myThemedIconManager = themedIconManager;
            // The brush is created once here, so every read of TextColor returns the same
            // instance.
            myColor = new SolidColorBrush(color);
        }

        public string Text
        {
            get
            {
                return myProjectFolderGroupNode.Name;
            }
        }

        public ImageSource Source
        {
            get
            {
                // The icon is resolved again on every read, first through the presentation service
                // and then through the themed icon manager's raw API; no image is cached.
                IProjectFolder projectFolder = myProjectFolderGroupNode.ProjectFolder;
                var icon = myProjectModelElementPresentationService.GetIcon(projectFolder);
                return myThemedIconManager.GetRawApi().GetIconImageSource(icon);
            }
        }

        public Brush TextColor
        {
            get
            {
                return myColor;
            }
        }

        public void Dispose()
        {
            myProjectFolderGroupNode = null;
            myProjectModelElementPresentationService = null;
        }
    }
}
