/*
 * Describes a filter group for XmlSerializer, where Items holds conditions and nested groups in
 * document order and Operator is written as an attribute.
 */
using System.Xml.Serialization;

namespace GALROVEL.FilterEditor.Library
{
    [System.Diagnostics.DebuggerStepThrough()]
    [System.Serializable()]
    public class Group
    {

        private object[] _items;

        private GroupOperator _operator;

        private bool _operatorSpecified;

        /// <summary>
        /// The element name picks the type: Condition elements become GroupCondition and Group
        /// elements become nested Group objects, so groups can nest to any depth.
        /// </summary>
        [XmlElement("Condition", typeof(GroupCondition))]
        [XmlElement("Group", typeof(Group))]
        public object[] Items
        {
            get
            {
                return this._items;
            }
            set
            {
                this._items = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public GroupOperator Operator
        {
            get
            {
                return this._operator;
            }
            set
            {
                this._operator = value;
            }
        }

        /// <summary>
        /// XmlSerializer writes the Operator attribute only when this is true, and sets it to true
        /// when it reads the attribute.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool OperatorSpecified
        {
            get
            {
                return this._operatorSpecified;
            }
            set
            {
                this._operatorSpecified = value;
            }
        }
    }
}
