using System.Xml.Serialization;

namespace GALROVEL.FilterEditor.Library
{
    /// <summary>
    /// A &lt;Condition&gt; element as ConditionInfo.GenerateXmlCondition writes it. Values holds
    /// the &lt;ListItem&gt; and &lt;Simple&gt; children in document order.
    /// </summary>
    [System.Serializable()]
    public class GroupCondition
    {
        private GroupConditionValue[] _values;

        /// <summary>
        /// Empty, never null, for a condition without values (IsBlank, IsNotBlank).
        /// </summary>
        [XmlElement("ListItem", typeof(GroupConditionListItem))]
        [XmlElement("Simple", typeof(GroupConditionValue))]
        public GroupConditionValue[] Values
        {
            get { return _values ?? new GroupConditionValue[0]; }
            set { _values = value; }
        }

        [XmlAttribute]
        public string Operand { get; set; }

        [XmlAttribute]
        public GroupConditionOperator Operator { get; set; }

        [XmlAttribute]
        public string PropertyName { get; set; }

        [XmlAttribute]
        public string MappingMethodName { get; set; }

        [XmlAttribute]
        public string MappingMethodParameter { get; set; }
    }

    /// <summary>
    /// A &lt;Simple&gt; value: the text of its &lt;Value&gt; child.
    /// </summary>
    [System.Serializable()]
    public class GroupConditionValue
    {
        public string Value { get; set; }
    }

    /// <summary>
    /// A &lt;ListItem&gt; value, which also carries its display &lt;Text&gt;.
    /// </summary>
    [System.Serializable()]
    public class GroupConditionListItem : GroupConditionValue
    {
        public string Text { get; set; }
    }
}
