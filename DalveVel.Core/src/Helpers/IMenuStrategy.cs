/*
 * A navigation strategy that also exposes whether it can currently run.
 */
namespace DalveVel.Core.Helpers
{
    public interface IMenuStrategy : INavigationStrategy
    {
        bool CanExecute { get; }
    }
}
