/*
 * Names build values with fixed numeric codes.
 */
namespace FeaturesUtils
{
    public enum RalveVexBuild
    {
        SE = 1004,
        StavaEN = 1005,
        /// <summary>
        /// Implicitly 1006, one past StavaEN.
        /// </summary>
        StavaSV,
        RalveVex = 8000
    }
}
