/*
 * Contract for a filter group whose operator can only be set, not read, and which creates nested
 * groups and conditions.
 */
#region


#endregion

namespace GALROVEL.FilterEditor
{
    public interface IFilterGroup
    {
        string Operator { set; }

        bool IsReadOnly { get; set; }

        void RemoveAllConditions();

        IFilterGroup AddNewGroup();

        IFilterCondition AddNewCondition();
    }
}
