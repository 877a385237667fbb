/*
 * Marks a property, not inherited by overriding members, with a Name string stored in a backing
 * field.
 */
using System;

namespace Galrovel.Common.BindableEntity
{
    [AttributeUsage(AttributeTargets.Property, Inherited = false)]
    public class ChangeTranslationNameAttribute : Attribute
    {
        private string _name;
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
    }
}
