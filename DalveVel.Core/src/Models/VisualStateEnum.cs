/*
 * Three display states; Error is an alias with Wrong's value.
 */
namespace DalveVel.Core.Models
{
    public enum VisualStateEnum
    {
        Neutral = 0,
        Correct,
        Wrong,
        Error = Wrong
	}
}
