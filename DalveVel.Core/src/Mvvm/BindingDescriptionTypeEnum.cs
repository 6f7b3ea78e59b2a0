/*
 * Marks a binding description as Source (0) or Destination (1).
 */
namespace DalveVel.Core.Mvvm
{
    public enum BindingDescriptionTypeEnum
    {
        Source = 0,
        Destination
    }
}
