/*
 * Ninject module whose Load registers no bindings.
 */
using Ninject.Modules;

namespace Core.Utils.Ladybug
{
    public class LadybugModule : NinjectModule
    {
        public override void Load()
        {
        }
    }
}
