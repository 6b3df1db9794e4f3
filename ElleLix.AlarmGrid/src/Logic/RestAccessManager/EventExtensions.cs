using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace ElleLix.AlarmGrid.Logic.RestAccessManager
{
    #region EventExtensions
    /// <summary>
    /// Extension helpers that read and convert values from an event property map keyed by property
    /// name.
    /// </summary>
    public static class EventExtensions
    {
        #region Public Static Methods

        /// <summary>
        /// Convert the internal <see cref="object"/>
        /// to a specified types.
        /// </summary>
        /// <typeparam name="TResultType">The type of the result.</typeparam>
        /// <param name="value">The value to convert.</param>
        /// <returns>The <see cref="object"/> as specific type.</returns>
        public static TResultType ConvertTo<TResultType>(this object value)
        {
            // Nullable targets are converted to their underlying type, because Convert.ChangeType
            // cannot target Nullable<T> directly. A null value therefore reaches ChangeType with a
            // non-nullable type. Exceptions from the conversion are rethrown unchanged.
            try
            {
                // Get the underlying value if it nullable.
                Type type = Nullable.GetUnderlyingType(typeof(TResultType)) ?? typeof(TResultType);

                // Return the converted value.
                var result = (TResultType)Convert.ChangeType(
                    value, type, CultureInfo.CurrentCulture);
                return result;
            }
            catch
            {
                throw;
            }
        }

        #endregion

        #region Public Static Properties        

        /// <summary>
        /// Gets the property value from a given dictionary.
        /// </summary>
        /// <param name="ellelixEvent">The event.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <returns>A <see cref="object"/> presenting the property value.  This may be null.</returns>
        public static object GetProperty(
            this Dictionary<string, object> ellelixEvent, string propertyName)
        {
            try
            {
                // The map and the name are checked first. A missing key returns null instead of
                // throwing, so a caller cannot tell an absent key from a stored null.
                if(ellelixEvent == null)
                {
                    throw new ArgumentNullException("ellelixEvent");
                }
                if (string.IsNullOrWhiteSpace(propertyName))
                {
                    throw new ArgumentNullException("propertyName");
                }
                if( false == ellelixEvent.ContainsKey(propertyName))
                {
                    return null;
                }

                return ellelixEvent[propertyName];
            }
            catch
            {
                throw;
            }
        }
        
        /// <summary>
        /// Gets the property value from a given dictionary.
        /// </summary>
        /// <param name="ellelixEvent">The event.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <returns>A presenting the property value as <see cref="string"/>.</returns>
        public static string GetPropertyValue(
            this Dictionary<string, object> ellelixEvent, string propertyName)
        {
            try
            {
                // The indexer throws KeyNotFoundException for a missing key, unlike GetProperty,
                // which returns null. A stored null returns null rather than an empty string.
                object value = ellelixEvent[propertyName];
                if(value != null)
                {
                    return Convert.ToString(value, CultureInfo.CurrentCulture);
                }

                return null;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Gets the property value.
        /// </summary>
        /// <typeparam name="TPropertyType">The expected property return type.</typeparam>
        /// <param name="ellelixEvent">The event.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <returns>A presenting the property value as <see cref="TPropertyType"/>.</returns>
        public static TPropertyType GetPropertyValue<TPropertyType>(
            this Dictionary<string, object> ellelixEvent, string propertyName)
        {
            // A missing or null property yields default(T), e.g. 0 for int. Conversion errors are
            // not caught here and reach the caller.
            TPropertyType result = default(TPropertyType);
            try
            {
                object value = GetProperty(ellelixEvent, propertyName);
                if (value != null)
                {
                    result = ConvertTo<TPropertyType>(value);
                }
            }
            catch
            {
                throw;
            }

            // Return the defaults.
            return result;
        }

        /// <summary>
        /// Gets the property value.
        /// </summary>
        /// <typeparam name="TPropertyType">The expected property return type.</typeparam>
        /// <param name="ellelixEvent">The event.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="defaultValue">The default value if conversion fails.</param>
        /// <returns>A presenting the property value as <see cref="TPropertyType"/>.</returns>
        public static TPropertyType GetPropertyValue<TPropertyType>(
            this Dictionary<string, object> ellelixEvent, 
            string propertyName, TPropertyType defaultValue)
        {
            // Only format, overflow and cast failures fall back to defaultValue. Any other
            // exception, such as a null map or a blank name from GetProperty, still propagates.
            TPropertyType result = defaultValue;
            try
            {
                object value = GetProperty(ellelixEvent, propertyName);
                if (value != null)
                {
                    result = ConvertTo<TPropertyType>(value);
                }
            }
            catch (FormatException)
            {
                // It is possible for a quality check to report as the provider handle.
                // We just return default for these case.
                result = defaultValue;
            }
            catch (OverflowException)
            {
                result = defaultValue;
            }
            catch(InvalidCastException)
            {
                result = defaultValue;
            }

            // Return the defaults.
            return result;
        }

        #endregion
    }
    #endregion
}
