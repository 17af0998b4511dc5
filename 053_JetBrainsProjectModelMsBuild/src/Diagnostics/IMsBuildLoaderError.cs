/*
 * A loader error carrying display text that dispatches itself to a visitor.
 */
namespace JetBrains.ProjectModel.MsBuild.Diagnostics
{
    public interface IMsBuildLoaderError
    {
        string PresentableText { get; }

        void Accept(IMsBuildLoaderErrorVisitor visitor);
    }
}
