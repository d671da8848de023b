// Extension methods the app calls from the MatrixExtensions_New namespace.
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace MatrixExtensions_New
{
    public static class MxExtensionMethods
    {
        /// <summary>
        /// Reference equality with null only; an overloaded == operator on the object's type is not
        /// used.
        /// </summary>
        public static bool IsNull(this object obj)
        {
            return obj == null;
        }

        public static bool IsNotNull(this object obj)
        {
            return obj != null;
        }

        /// <summary>
        /// Returns true for both a null collection and one with zero items.
        /// </summary>
        public static bool isListNullOrEmpty<T>(this ICollection<T> list)
        {
            return list == null || list.Count == 0;
        }

        public static string getTypeName<T>(this T obj)
        {
            // Falls back to the static type when obj is null. For example, a null string gives
            // "String", and an object variable holding a string also gives "String".
            return obj == null ? typeof(T).Name : obj.GetType().Name;
        }

        public static string GetValueInString(this JObject jObject, string key)
        {
            JToken token = jObject?.GetValue(key);
            // Returns null for a null JObject, a missing key or a JSON null; otherwise the token's
            // ToString text.
            return (token == null || token.Type == JTokenType.Null) ? null : token.ToString();
        }

        /// <summary>
        /// Equal or both-null values match. Values of different types, or IConvertible values, are
        /// compared by ToString, so 1 and 1L match as "1". Otherwise every public non-indexed
        /// property is compared with Equals, one level deep.
        /// </summary>
        public static bool compareObject(this object obj, object other)
        {
            if (Equals(obj, other))
            {
                return true;
            }
            if (obj == null || other == null)
            {
                return false;
            }
            if (obj.GetType() != other.GetType() || obj is IConvertible)
            {
                return obj.ToString() == other.ToString();
            }
            foreach (PropertyInfo property in obj.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (property.GetIndexParameters().Length == 0 && !Equals(property.GetValue(obj), property.GetValue(other)))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
