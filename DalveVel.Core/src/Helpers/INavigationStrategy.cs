/*
 * An asynchronous navigation step, plus a generic variant that also accepts class-typed
 * parameters.
 */
using System.Threading.Tasks;

namespace DalveVel.Core.Helpers
{
    public interface INavigationStrategy
    {
        Task Execute();
    }

    public interface INavigationStrategy<TParameters> : INavigationStrategy where TParameters : class
    {
        Task Execute(TParameters parameters);
    }
}
