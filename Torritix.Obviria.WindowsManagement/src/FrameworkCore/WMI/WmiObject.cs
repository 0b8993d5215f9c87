using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using Stubs.Wmi;

namespace Torritix.Obviria.FrameworkCore.WMI
{
    /// <summary>
    /// One instance of a WMI class. Each property reads the value WMI holds under its own name,
    /// converted to the property's type: numbers, booleans and enums from their text, arrays item by
    /// item, DMTF date-times to local time. A property WMI holds no value for reads as its type's
    /// default, and its Is...Null flag is true.
    /// </summary>
    public abstract class WmiObject
    {
        private readonly IDictionary<string, object> _properties;

        protected WmiObject(string managementClassName, string originatingNamespace, IDictionary<string, object> properties)
        {
            ManagementClassName = managementClassName;
            OriginatingNamespace = originatingNamespace;
            _properties = properties;
        }

        /// <summary>Gets the name of the WMI class.</summary>
        public string ManagementClassName { get; }

        /// <summary>Gets the WMI namespace of the class.</summary>
        public string OriginatingNamespace { get; }

        /// <summary>Gets one wrapper for every instance of the WMI class.</summary>
        protected static List<T> GetInstances<T>(string className, Func<IDictionary<string, object>, T> create)
        {
            return WmiRepository.GetInstances(className).Select(create).ToList();
        }

        /// <summary>Gets the value of the property the caller is named after.</summary>
        protected T Get<T>([CallerMemberName] string name = null)
        {
            return (T)ToType(Value(name), typeof(T));
        }

        /// <summary>Tells whether WMI holds no value for the property an Is&lt;Property&gt;Null flag is named after.</summary>
        protected bool IsNull([CallerMemberName] string flag = null)
        {
            return Value(flag.Substring(2, flag.Length - "IsNull".Length)) == null;
        }

        private object Value(string name)
        {
            return _properties.TryGetValue(name, out object value) ? value : null;
        }

        private static object ToType(object value, Type type)
        {
            if (value == null)
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }

            if (type.IsArray)
            {
                string[] items = (string[])value;
                Array array = Array.CreateInstance(type.GetElementType(), items.Length);
                for (int i = 0; i < items.Length; i++)
                {
                    array.SetValue(ToType(items[i], type.GetElementType()), i);
                }

                return array;
            }

            string text = (string)value;
            if (type == typeof(DateTime))
            {
                return ToDateTime(text);
            }

            return type.IsEnum
                ? Enum.ToObject(type, long.Parse(text, CultureInfo.InvariantCulture))
                : Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }

        /// <summary>Converts a DMTF date-time, yyyymmddHHMMSS.mmmmmmsUUU (UUU: minutes off UTC), to local time.</summary>
        private static DateTime ToDateTime(string dmtf)
        {
            DateTime time = DateTime.ParseExact(dmtf.Substring(0, 21), "yyyyMMddHHmmss.ffffff", CultureInfo.InvariantCulture);
            return new DateTimeOffset(time, TimeSpan.FromMinutes(int.Parse(dmtf.Substring(21), CultureInfo.InvariantCulture))).LocalDateTime;
        }
    }
}
