/*
 * Internal outcome of a module update: not required, updated, or error.
 */
namespace DalveVel.Core.Services.Bluetooth
{
  internal enum ModuleUpdateType
  {
    NotRequired,
    Updated,
    Error
  }
}
