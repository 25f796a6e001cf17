/*
 * JSON helpers: non-throwing conversions from tokens, collection-to-JArray helpers,
 * millisecond-epoch timestamp parsing and JObject-to-HTTP-content wrapping. Two serializer add-ons
 * sit beside them. One is a contract resolver that empties writable lists before they are
 * populated. The other is an enum converter that returns a configured default instead of failing
 * on null or rejected values.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using System.IO;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json.Serialization;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace Elnerex.IO.Utilities
{
    public static class NewtonsoftJsonExtensions
    {
        /// <summary>
        /// Returns false with a null result when the token is null or ToObject throws. A JSON null
        /// token converts successfully to a null value.
        /// </summary>
        public static bool TryToObject<T>(this JToken value, out T? valueToConvert) where T : struct
        {
            bool succeeded = value != null;
            try
            {
                valueToConvert = succeeded ? value.ToObject<T?>() : default(T?);
            }
            catch (Exception)
            {
                succeeded = false;
                valueToConvert = default(T?);
            }
            return succeeded;
        }

        /// <summary>
        /// Same contract for any type: a null token or a failed conversion gives false and
        /// default(T). An int result of 0 after false is therefore not data.
        /// </summary>
        public static bool TryToObject<T>(this JToken value, out T valueToConvert)
        {
            bool succeeded = value != null;
            try
            {
                valueToConvert = succeeded ? value.ToObject<T>() : default(T);
            }
            catch (Exception)
            {
                succeeded = false;
                valueToConvert = default(T);
            }
            return succeeded;
        }

        /// <summary>
        /// JValue-only variants that go through Value&lt;T&gt;, which converts the token's stored
        /// value instead of running the serializer.
        /// </summary>
        public static bool TryValue<T>(this JValue value, out T? valueToConvert) where T : struct
        {
            bool succeeded = value != null;
            try
            {
                valueToConvert = succeeded ? value.Value<T?>() : default(T?);
            }
            catch (Exception)
            {
                succeeded = false;
                valueToConvert = default(T?);
            }
            return succeeded;
        }

        public static bool TryValue<T>(this JValue value, out T valueToConvert)
        {
            bool succeeded = value != null;
            try
            {
                valueToConvert = succeeded ? value.Value<T>() : default(T);
            }
            catch (Exception)
            {
                succeeded = false;
                valueToConvert = default(T);
            }
            return succeeded;
        }

        public static JArray ToJArray<T>(this IEnumerable<T> collection)
        {
            // Elements are boxed into an object array, so each one becomes its own array item.
            return new JArray(collection.Select(v => (object)v).ToArray());
        }

        public static void AddRange<T>(this JArray array, IEnumerable<T> collection)
        {
            collection.ForEach(v => array.Add(v));
        }

        /// <summary>
        /// Accepts an integer token as milliseconds since the epoch, or a date token. Anything
        /// else, including null, throws InvalidDataException.
        /// </summary>
        public static DateTime ToDateTime(this JToken jToken)
        {
            // Epoch time (the start of the Unix epoch, 1970-01-01T00:00:00).
            var c_epochTime = new DateTime(1970, 1, 1, 0, 0, 0, 0);

            var value = jToken as JValue;
            if (value == null || value.Value == null || (value.Type != JTokenType.Integer && value.Type != JTokenType.Date))
            {
                throw new InvalidDataException("Invalid timestamp value");
            }

            DateTime result = default(DateTime);
            switch (value.Type)
            {
                case JTokenType.Integer:
                    long epochTime = (long)jToken;
                    // Integers at or above this threshold map to DateTime.MaxValue instead of
                    // being added to the epoch.
                    if (epochTime >= 253370764800000)
                    {
                        return DateTime.MaxValue;
                    }

                    // Dividing by 1000.0 keeps the milliseconds; for example, 1500 becomes the
                    // epoch plus 1.5 seconds. The result has DateTimeKind Unspecified, like the
                    // epoch value it starts from.
                    result = c_epochTime.AddSeconds(epochTime / 1000.0D);
                    break;
                case JTokenType.Date:
                    result = value.Value<DateTime>();
                    break;
            }

            return result;
        }

        public static HttpContent ToHttpContent(this JObject jObject)
        {
            //The StringContent class takes a String as Json.
            // We create a new StringContent with Json and UTF-8 Encoding.
            return new StringContent(jObject.ToString(Formatting.None), Encoding.UTF8, "application/json");
        }
    }

    /// <summary>
    /// When the serializer fills an existing writable list, this callback empties the list first,
    /// so deserialized items replace the old contents instead of being appended. Read-only lists
    /// and collections that are not IList are left as they are.
    /// </summary>
    public class CollectionClearingContractResolver : DefaultContractResolver
    {
        protected override JsonArrayContract CreateArrayContract(Type objectType)
        {
            JsonArrayContract contract = base.CreateArrayContract(objectType);
            contract.OnDeserializingCallbacks.Add((obj, streamingContext) => {
                IList list = obj as IList;
                if (list != null && !list.IsReadOnly)
                {
                    list.Clear();
                }
            });
            return contract;
        }
    }

    [ComVisible(false)]
    public class StringEnumConverterWithDefault<TEnum> : StringEnumConverter where TEnum : struct
    {
        public TEnum? NullableValueDefault
        {
            get; set;
        }

        public TEnum ValueDefault
        {
            get; set;
        }

        /// <summary>
        /// A null token, or an ArgumentException from the base converter (direct or as the inner
        /// exception), yields the default; other exceptions propagate.
        /// </summary>
        public override Object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            bool isNullable = objectType == typeof(Nullable<TEnum>);

            Object t = null;
            try
            {
                if (reader.TokenType == JsonToken.Null)
                {
                    // Nullable targets get NullableValueDefault, which may itself be null. Plain
                    // enum targets get ValueDefault; the cast only makes the two branch types
                    // match.
                    t = isNullable ? NullableValueDefault : (TEnum?)ValueDefault;
                }
                else
                {
                    t = base.ReadJson(reader, objectType, existingValue, serializer);
                }
            }
            catch (Exception exception) when (exception is ArgumentException || exception.InnerException is ArgumentException)
            {
                t = isNullable ? NullableValueDefault : (TEnum?)ValueDefault;
            }

            return t;
        }
    }
}
