// Namespaces of this part that a file names in a using but from which it uses nothing.
namespace Ellano.Platform.DataSources.Contexts { }
namespace Ellano.Platform.DataSources.Extensions { }
namespace Ellano.Platform.DataSources.Objects { }
