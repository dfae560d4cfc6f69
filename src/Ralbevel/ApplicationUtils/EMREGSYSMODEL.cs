/*
 * Enumerates five numbered models, 0 through 4, where 0 is the unknown case.
 */
namespace Ralbevel.ApplicationUtils
{
    public enum EMREGSYSMODEL
    {
        EMRegSysModelUnkown = 0,
        EMRegSysModelSerialWithDuration = 1,
        EMRegSysModelFeatureFlags = 2,
        EMRegSysModelFeatureFlagsEx = 3,
        EMRegSysModelVersion4 = 4,
    }
}
