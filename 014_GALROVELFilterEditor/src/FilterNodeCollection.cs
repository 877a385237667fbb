/*
 * A typed list of FilterNode items with all behavior inherited from List.
 */
using System.Collections.Generic;

namespace GALROVEL.FilterEditor
{
    public class FilterNodeCollection : List<FilterNode>
    {
        public FilterNodeCollection()
        {
        }
    }
}
