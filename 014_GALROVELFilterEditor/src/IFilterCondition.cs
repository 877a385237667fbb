/*
 * Contract for a single filter condition that can be made read-only and set in one call.
 */
namespace GALROVEL.FilterEditor
{
    public interface IFilterCondition
    {
        bool IsReadOnly { get; set; }

        void ChangeState(string operand, string _operator, params object[] values);
    }
}
