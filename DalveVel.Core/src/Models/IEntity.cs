/*
 * Entity contract with a settable integer Id.
 */
namespace DalveVel.Core.Models
{
    public interface IEntity
    {
        int Id { get; set; }
    }
}
