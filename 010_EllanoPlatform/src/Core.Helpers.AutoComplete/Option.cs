/*
 * Holds the shown text, the chosen value and optional extra data for one autocomplete entry. The
 * three-argument constructor chains to the two-argument one. The empty constructor leaves all
 * three null for setters to fill.
 */
namespace Ellano.Core.Helpers.AutoComplete
{
    /// <summary>
    /// One entry of an autocomplete list.
    /// </summary>
    public class Option
    {
        public Option()
        {
        }

        public Option(string selectText, string selectValue)
        {
            SelectText = selectText;
            SelectValue = selectValue;
        }

        public Option(string selectText, string selectValue, string selectData)
            : this(selectText, selectValue)
        {
            SelectData = selectData;
        }

        public string SelectText { get; set; }
        public string SelectValue { get; set; }
        public string SelectData { get; set; }
    }
}
