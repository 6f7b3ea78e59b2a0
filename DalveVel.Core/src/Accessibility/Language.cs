/*
 * One translation: a culture code, compared with CultureInfo.Name, and its text.
 */
namespace DalveVel.Core.Accessibility
{
    public class Language
    {
        public string Code { get; set; }

        public string Value { get; set; }
    }
}
