namespace Ellano.Data
{
    /// <summary>
    /// A named SQL parameter (referred to as @Name in the SQL text).
    /// </summary>
    public class Parameter
    {
        public Parameter(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; set; }
        public object Value { get; set; }
        /// <summary>
        /// Sent as text without a type, so the database reads it as it reads a quoted literal: with
        /// the type of where it stands.
        /// </summary>
        public bool Untyped { get; set; }
    }
}
