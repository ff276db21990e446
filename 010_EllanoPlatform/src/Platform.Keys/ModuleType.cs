/*
 * Lists two module kinds, Platform and Apps, numbered 0 and 1.
 */
namespace Ellano.Platform.Keys
{
    public enum ModuleType
    {
        Platform,
        Apps
    }
}
