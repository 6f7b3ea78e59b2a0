/*
 * Declares paired subscribe and unsubscribe calls, which IRequiresInternet builds on.
 */
namespace DalveVel.Core.Mvvm.Interfaces
{
    public interface ISubscribable
    {
        void Subscribe();
        void Unsubscribe();
    }
}
