namespace DalveVel.Core.Helpers.Validators
{
    public interface IEmailValidator : IValidator<string>
    {
    }
}
