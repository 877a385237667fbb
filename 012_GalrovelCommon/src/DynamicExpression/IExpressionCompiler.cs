/*
 * Contract for compiling an expression string with one named parameter, extra usings and
 * references into a DynamicMethodState.
 */
using System;

namespace Galrovel.Common.DynamicExpression
{
    /// <summary>
    /// 计算表达式
    /// </summary>
    public interface IExpressionCompiler
    {
        DynamicMethodState CompileExpression(string expression, Type returnType, Type parameterType, string parameterName, string[] extraUsings, string[] extraReferences);
    }
}
