/*
 * Extends the standard property-change event arguments with one payload object. The payload is set
 * once in the constructor and exposed read-only through a virtual getter that subclasses may
 * override.
 */
namespace AppBussinessEntities.Model
{
    using System.ComponentModel;

    public class PropertyChangedMessageArgs : PropertyChangedEventArgs
    {
        private readonly object propertyData;

        public PropertyChangedMessageArgs(string propertyName, object propertyData) : base(propertyName)
        {
            this.propertyData = propertyData;
        }

        public virtual object PropertyData
        {
            get
            {
                return this.propertyData;
            }
        }
    }
}
