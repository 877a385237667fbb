using System;

namespace Galrovel.Common.DynamicExpression
{
    /// <summary>
    /// A C# expression over one parameter, compiled once by <see cref="CSharpExpressionCompiler"/>
    /// and then evaluated by calling the compiled method.
    /// </summary>
    public class Function<R, P>
    {
        private readonly ExecuteExpression<R, P> _execute;

        /// <param name="isolated">Not used: the expression is always compiled into the current application domain
        /// (its only caller passes false).</param>
        public Function(string expression, string parameterName, bool isolated, string[] extraUsings, string[] extraReferences)
        {
            var state = new CSharpExpressionCompiler().CompileExpression(expression, typeof(R), typeof(P), parameterName, extraUsings, extraReferences);
            _execute = (ExecuteExpression<R, P>)Delegate.CreateDelegate(typeof(ExecuteExpression<R, P>),
                Activator.CreateInstance(state.Method.DeclaringType), state.Method);
        }

        public R Eval(P parameter)
        {
            return _execute(parameter);
        }
    }
}
