namespace GALROVEL.FilterEditor.Library.ConditionInfo
{
    /// <summary>
    /// An enum representing an operator in a conditional clause
    /// excluding to flat conditions.
    /// </summary>
    public enum OperatorType
    {
        /// <summary>
        /// The value of a condition whose operator has not been chosen yet.
        /// </summary>
        NoOperator = 0,
        Equal = 1,
        DoseNotEqual = 2,
        IsGreaterThan = 3,
        IsGreaterThanOrEqual = 4,
        IsLessThan = 5,
        IsLessThanOrEqual = 6,
        Contains = 7,
        DoseNotContains = 8,
        BeginsWith = 9,
        EndsWith = 10,
        IsLike = 11,
        IsNotLike = 12,
        IsBlank = 13,
        IsNotBlank = 14,
        IsBetween = 15,
        IsNotBetween = 16,
        IsAnyOf = 17,
        IsNoneOf = 18,
        /// <summary>
        /// Values from 19 onward join clauses rather than compare a cell value.
        /// </summary>
        And = 19,
        Or = 20,
        NotAnd = 21,
        NotOr = 22,
    }
}
