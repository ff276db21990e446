// DataApiManager.Refresh, .RefreshOld, .LogsAndExport and .ImportAndQueue import both Infos and
// Requests and name the cached-API type DataApiOptions bare: it is the Infos one (the element type
// of DataApiList).
global using DataApiOptions = Ellano.Platform.DataSources.Infos.DataApiOptions;
