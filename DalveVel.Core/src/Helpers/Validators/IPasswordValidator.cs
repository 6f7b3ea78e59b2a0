namespace DalveVel.Core.Helpers.Validators
{
    public interface IPasswordValidator : IValidator<string>
    {
    }
}
