using System;
using System.Collections.Generic;

namespace SearchLib
{
    /// <summary>
    /// A field offered by the search control: Name is the dotted property path the filter is built
    /// on, Text its caption, Type its value type; Objects, when set, are the only values offered.
    /// </summary>
    public class FilterConditionInfo
    {
        public string Name { get; set; }

        public string Text { get; set; }

        public Type Type { get; set; }

        public List<object> Objects { get; set; }
    }
}
