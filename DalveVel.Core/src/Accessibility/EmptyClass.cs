/*
 * A class with no members beyond an empty public constructor.
 */
namespace DalveVel.Core.Accessibility
{
    public class EmptyClass
    {
        public EmptyClass()
        {
        }
    }


}
