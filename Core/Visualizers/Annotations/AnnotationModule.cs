using Core.Visualizers.Interfaces;
using Ninject.Modules;

namespace Core.Visualizers.Annotations
{
    /// <summary>
    /// Registers the annotations panel under IVisualizer and its own type; each request builds a
    /// new panel.
    /// </summary>
    public class AnnotationModule : NinjectModule
    {
        public override void Load()
        {
            Bind<IVisualizer, AnnotationControl>().To<AnnotationControl>();
        }
    }
}
