/*
 * Opens a named settings page or starts a phone call to a number, asynchronously.
 */
using System.Threading.Tasks;
namespace DalveVel.Core.Services
{
    public interface ILauncher
    {
        Task GotoSettings(string settings);
        Task MakeCall(string number);
    }
}
