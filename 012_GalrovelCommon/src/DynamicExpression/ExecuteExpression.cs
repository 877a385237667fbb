namespace Galrovel.Common.DynamicExpression
{
    /// <summary>
    /// Delegate form of a compiled expression: takes one parameter and returns a result.
    /// </summary>
    public delegate R ExecuteExpression<R, P>(P parameter);
}
