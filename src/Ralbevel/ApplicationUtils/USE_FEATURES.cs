/*
 * Defines two values, 0 and 1, choosing between product ID and product code for settings.
 */
namespace Ralbevel.ApplicationUtils
{
    public enum USE_FEATURES
    {
        USE_PRODUCTID_FOR_SETTINGS = 0,
        USE_PRODUCTCODE_FOR_SETTINGS = 1,
    }
}
