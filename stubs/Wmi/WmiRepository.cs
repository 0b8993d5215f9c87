// Stand-in for Windows Management Instrumentation (WMI): the instances of a WMI class on the
// stand-in machine, read from wmi.xml in its folder (Stubs.Machine). The file lists instances as
//   <Wmi><Instance Class="Win32_BIOS"><Property Name="Manufacturer">...</Property>
//   <Property Name="BiosCharacteristics"><Item>7</Item><Item>9</Item></Property></Instance></Wmi>
// A property with Null="true" holds no value, as WMI reports an unset property.
namespace Stubs.Wmi
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;

    public static class WmiRepository
    {
        /// <summary>
        /// Gets every instance of the class (names compared as WMI does, ignoring case): property
        /// name to value, the value as the file's text, an array as string[], an unset one null.
        /// </summary>
        public static List<Dictionary<string, object>> GetInstances(string className)
        {
            return XDocument.Load(Machine.File("wmi.xml")).Root.Elements("Instance")
                .Where(instance => string.Equals((string)instance.Attribute("Class"), className, StringComparison.OrdinalIgnoreCase))
                .Select(instance => instance.Elements("Property").ToDictionary(
                    property => (string)property.Attribute("Name"), Value, StringComparer.OrdinalIgnoreCase))
                .ToList();
        }

        private static object Value(XElement property)
        {
            if ((bool?)property.Attribute("Null") == true)
            {
                return null;
            }

            return property.Elements("Item").Any() ? property.Elements("Item").Select(item => item.Value).ToArray() : (object)property.Value;
        }
    }
}
