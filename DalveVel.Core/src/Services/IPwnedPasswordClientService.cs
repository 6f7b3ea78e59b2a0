/*
 * Asynchronously reports whether a given password has been compromised.
 */
using System.Threading.Tasks;

namespace DalveVel.Core.Services
{
    public interface IPwnedPasswordClientService
    {
        Task<bool> HasPasswordBeenCompromised(string password);
    }
}
