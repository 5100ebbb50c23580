using System;

namespace CymeMex.Models.JsonCompat
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Parameter, AllowMultiple = false)]
    internal class JsonPropertyAttribute : Attribute
    {
        /// <summary>
        /// Null means not set on this attribute; the getter then reports Include, so callers can't
        /// tell an explicit Include from an unset value by reading the property.
        /// </summary>
        internal NullValueHandling? _nullValueHandling;

        /// <summary>
        /// Initializes a new instance of the <see cref="JsonPropertyAttribute"/> class.
        /// </summary>
        public JsonPropertyAttribute()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JsonPropertyAttribute"/> class with the specified name.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        public JsonPropertyAttribute(string propertyName)
        {
            // Sets only the name; null handling stays unset until assigned.
            PropertyName = propertyName;
        }

        /// <summary>
        /// Gets or sets the name of the property.
        /// </summary>
        /// <value>The name of the property.</value>
        public string PropertyName { get; set; }

        /// <summary>
        /// Gets or sets the null value handling used when serializing this property.
        /// </summary>
        /// <value>The null value handling.</value>
        public NullValueHandling NullValueHandling
        {
            get
            {
                // Unset falls back to Include, so null values are written unless a property opts
                // out.
                return _nullValueHandling ?? NullValueHandling.Include;
            }
            set
            {
                _nullValueHandling = value;
            }
        }
    }
}
