/*
 * Splits a view's bindings into those created at once and those created later.
 */
namespace DalveVel.Core.Mvvm.Interfaces
{
    public interface IViewBinder
    {
        void CreateDelayedBindings();
        void CreateBindings();
    }
}
