namespace Ellano.Platform.Keys
{
    /// <summary>
    /// The unique key of a platform item (form, report, action provider ...): its parts joined by '_'.
    /// </summary>
    public class UniqueKey
    {
        public UniqueKey()
        {
        }

        public UniqueKey(string key)
        {
            Key = key;
        }

        public UniqueKey(string company, ModuleType moduleType, string module, string app, UniqueType uniqueType, string name)
        {
            Key = string.Join("_", company, moduleType, module, app, uniqueType, name);
        }

        public string Key { get; set; }

        public override string ToString()
        {
            return Key;
        }
    }
}
