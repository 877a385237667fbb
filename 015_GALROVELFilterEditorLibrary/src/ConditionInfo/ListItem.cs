/*
 * Pairs a value with display text and serves both as a condition's operand and as a selected
 * value. Value feeds SQL column names, literals and XML, while Text feeds the readable preview and
 * ToString; the mapping names appear only as XML attributes. HierarchyListItem adds a parent
 * value.
 */
using System;

namespace GALROVEL.FilterEditor.Library.ConditionInfo
{
    [Serializable]
    public class ListItem
    {
        private object _value;
        private string _text;
        private string _propertyName;
        private string _mappingMethodName;
        private string _mappingMethodParameter;

        /// <summary>
        /// Uses the text as both Value and Text.
        /// </summary>
        public ListItem(string text)
        {
            Value = text;
            Text = text;
        }

        public ListItem(object value, string text)
        {
            Value = value;
            Text = text;
        }

        /// <summary>
        /// Value and Text are set only by a constructor.
        /// </summary>
        public object Value
        {
            get { return _value; }
            private set { _value = value; }
        }

        public string Text
        {
            get { return _text; }
            private set { _text = value; }
        }

        public string PropertyName
        {
            get { return _propertyName; }
            set { _propertyName = value; }
        }

        public string MappingMethodName
        {
            get { return _mappingMethodName; }
            set { _mappingMethodName = value; }
        }

        public string MappingMethodParameter
        {
            get { return _mappingMethodParameter; }
            set { _mappingMethodParameter = value; }
        }

        /// <summary>
        /// Because this returns Text, formatting a ListItem directly shows its display text.
        /// </summary>
        public override string ToString()
        {
            return Text;
        }
    }


    [Serializable]
    public class HierarchyListItem : ListItem
    {
        private object _parentValue;

        /// <summary>
        /// ParentValue is fixed at construction, like Value and Text.
        /// </summary>
        public HierarchyListItem(object value, object parentValue, string text)
            : base(value, text)
        {
            ParentValue = parentValue;
        }

        public object ParentValue
        {
            get { return _parentValue; }
            private set { _parentValue = value; }
        }
    }



}
