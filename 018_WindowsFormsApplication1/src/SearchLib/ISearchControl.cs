/*
 * Search control contract: builds a filter expression for T and can take focus.
 */
using System.Linq.Expressions;

namespace SearchLib
{
    public interface ISearchControl
    {
        Expression GetFilter<T>();

        void GetFocus();
    }
}
