/*
 * Describes, for XmlSerializer, a configuration document that lists the business object names per
 * event and per entity, in the order they are to be invoked. The root type holds one array per
 * event. Each array holds entities identified by an entityName attribute, and each entity holds
 * its business object names in document order.
 */
using System.Xml.Serialization;

namespace DataToBusinessSynthesizer
{
    /// <summary>
    /// The invoking order of the business objects per event and entity, read by XmlSerializer from
    /// the configuration XML (root element in the namespace below).
    /// </summary>
    [XmlType(AnonymousType = true, Namespace = DataToBusinessSynthesizerInvokingOrders.XmlNamespace)]
    [XmlRoot(Namespace = DataToBusinessSynthesizerInvokingOrders.XmlNamespace, IsNullable = false)]
    public class DataToBusinessSynthesizerInvokingOrders
    {
        /// <summary>
        /// This is a const because attribute arguments must be compile-time constants; every type
        /// here passes it, so all elements share one namespace.
        /// </summary>
        public const string XmlNamespace = "http://zenronex.com/DataToBusinessSynthesizerInvokingOrders";

        /// <summary>
        /// Each event array is written as a wrapper element named after the property, with Entity
        /// children. If the wrapper element is missing from the document, the property stays null,
        /// so readers must check for null before looping.
        /// </summary>
        [XmlArrayItem("Entity", IsNullable = false)]
        public DataToBusinessSynthesizerInvokingOrdersEntity[] Adding { get; set; }

        [XmlArrayItem("Entity", IsNullable = false)]
        public DataToBusinessSynthesizerInvokingOrdersEntity[] Deleting { get; set; }

        [XmlArrayItem("Entity", IsNullable = false)]
        public DataToBusinessSynthesizerInvokingOrdersEntity[] Changing { get; set; }

        [XmlArrayItem("Entity", IsNullable = false)]
        public DataToBusinessSynthesizerInvokingOrdersEntity[] Materializing { get; set; }

        [XmlArrayItem("Entity", IsNullable = false)]
        public DataToBusinessSynthesizerInvokingOrdersEntity[] Added { get; set; }

        [XmlArrayItem("Entity", IsNullable = false)]
        public DataToBusinessSynthesizerInvokingOrdersEntity[] Deleted { get; set; }

        [XmlArrayItem("Entity", IsNullable = false)]
        public DataToBusinessSynthesizerInvokingOrdersEntity[] Changed { get; set; }

        [XmlArrayItem("Entity", IsNullable = false)]
        public DataToBusinessSynthesizerInvokingOrdersEntity[] Materialized { get; set; }
    }

    /// <summary>One entity of an event section with its business objects in invoking order.</summary>
    [XmlType(AnonymousType = true, Namespace = DataToBusinessSynthesizerInvokingOrders.XmlNamespace)]
    public class DataToBusinessSynthesizerInvokingOrdersEntity
    {
        /// <summary>
        /// With XmlElement and no wrapper, the BusinessObjectName elements sit directly inside
        /// Entity, and the array keeps their document order, which is the invoking order.
        /// </summary>
        [XmlElement("BusinessObjectName")]
        public DataToBusinessSynthesizerInvokingOrdersEntityBusinessObjectName[] BusinessObjectName { get; set; }

        /// <summary>
        /// The XML attribute takes the property name exactly as written, entityName.
        /// </summary>
        [XmlAttribute]
        public string entityName { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = DataToBusinessSynthesizerInvokingOrders.XmlNamespace)]
    public class DataToBusinessSynthesizerInvokingOrdersEntityBusinessObjectName
    {
        [XmlAttribute]
        public string name { get; set; }
    }
}
