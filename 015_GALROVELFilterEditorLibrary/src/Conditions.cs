using System.Xml.Serialization;

namespace GALROVEL.FilterEditor.Library
{
    /// <summary>
    /// Root of the saved filter XML: &lt;Conditions&gt; holding one root &lt;Group&gt;, or none for
    /// an empty filter.
    /// </summary>
    [System.Serializable()]
    [XmlRoot("Conditions")]
    public class Conditions
    {
        public Group Group { get; set; }
    }
}
