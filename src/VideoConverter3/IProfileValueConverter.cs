/*
 * A two-way conversion contract between a profile value and another representation, both typed as
 * object.
 */
namespace VideoConverter3
{
    internal interface IProfileValueConverter
    {
        object Convert(object value);

        object ConvertBack(object value);
    }
}
