namespace Galrovel.Common.DynamicExpression
{
    /// <summary>
    /// Source languages an expression may be written in: C#, Visual Basic, JScript.
    /// </summary>
    public enum ExpressionLanguage
    {
        CSharp,
        VisualBasic,
        JScript
    }
}
