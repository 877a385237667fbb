/*
 * Stores one filter condition's operand, operator and values without any UI, and ChangeState
 * replaces all three at once.
 */
using System;
using GALROVEL.FilterEditor.Library.ConditionInfo;

namespace GALROVEL.FilterEditor
{
    public class NonUIFilterCondition : IFilterCondition
    {
        public bool IsReadOnly { get; set; }

        public virtual void ChangeState(string operand, string _operator, params object[] values)
        {
            Operand = operand;
            // Enum.Parse throws if the text names no OperatorType member, and Operand has already
            // been changed by then.
            Operator = (OperatorType)Enum.Parse(typeof(OperatorType), _operator);
            Values = values;
        }

        public string Operand { get; protected set; }

        public OperatorType Operator { get; protected set; }

        public object[] Values { get; protected set; }
    }
}
