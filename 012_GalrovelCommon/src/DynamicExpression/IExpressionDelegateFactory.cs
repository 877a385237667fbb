namespace Galrovel.Common.DynamicExpression
{
    /// <summary>
    /// Builds ExecuteExpression delegates straight from expression text, or in two steps: first a
    /// DynamicMethodState, then a delegate made from that state, so compiling and delegate creation
    /// can happen apart.
    /// </summary>
    public interface IExpressionDelegateFactory
    {
        ExecuteExpression<R, P> CreateExpressionDelegate<R, P>(string expression, string parameterName, string[] extraUsings, string[] extraReferences);

        ExecuteExpression<R, P> CreateExpressionDelegate<R, P>(DynamicMethodState methodState);

        DynamicMethodState CreateExpressionMethodState<R, P>(string expression, string parameterName, string[] extraUsings, string[] extraReferences);
    }
}
