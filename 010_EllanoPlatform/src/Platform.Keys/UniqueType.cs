/*
 * Lists Form, Report and ActionProvider, numbered 0, 1 and 2 by default.
 */
namespace Ellano.Platform.Keys
{
    public enum UniqueType
    {
        Form,
        Report,
        ActionProvider
    }
}
