/*
 * Turns XML text into Conditions objects through XmlSerializer, for a single string or for an
 * array of strings handled one at a time.
 */
using GALROVEL.FilterEditor.Library;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace GALROVEL.SearchEngine.Library
{
    internal class ConditionXmlHelper
    {
        /// <summary>
        /// Reads the whole string as one serialized Conditions document; malformed XML makes
        /// Deserialize throw rather than return.
        /// </summary>
        public static Conditions ConvertToObject(string xml)
        {
            var reader = XmlReader.Create(new StringReader(xml));
            var cons = new XmlSerializer(typeof(Conditions)).Deserialize(reader) as Conditions;
            reader.Close();
            return cons;
        }
        public static Conditions[] ConvertToObject(string[] xml)
        {
            // The result keeps the input's length and order, so an empty input array yields an
            // empty result array.
            var conditions = new Conditions[xml.Length];
            for (int i = 0; i < xml.Length; i++)
            {
                var reader = XmlReader.Create(new StringReader(xml[i]));
                var serializer = new XmlSerializer(typeof(Conditions));
                conditions[i] = serializer.Deserialize(reader) as Conditions;
                reader.Close();
            }
            return conditions;
        }


    }
}
