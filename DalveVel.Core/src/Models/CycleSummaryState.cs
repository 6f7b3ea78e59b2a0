/*
 * State of a cycle summary, numbered 0 to 2 in declaration order.
 */
namespace DalveVel.Core.Models
{
    public enum CycleSummaryState
    {
        InProgress = 0,
        CannotDelete,
        Immutable
    }
}
