/*
 * Captures a compiled method's body into a DynamicMethodState: the IL bytes, the InitLocals flag,
 * the maximum stack size, the local variables, and the field, method, type and literal-string
 * tables that IlReader extracts from the IL against the method's module.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Galrovel.Common.DynamicExpression
{
    public abstract class BaseExpressionCompiler : MarshalByRefObject
    {
        protected DynamicMethodState GetMethodState(MethodInfo dynamicMethod)
        {
            DynamicMethodState state = new DynamicMethodState();
            state.Method = dynamicMethod;

            // 獲取方法的Body
            MethodBody body = dynamicMethod.GetMethodBody();

            // 獲取方法的IL代碼
            state.CodeBytes = body.GetILAsByteArray();

            // 初始化Locals和MaxStackSize
            state.InitLocals = body.InitLocals;
            state.MaxStackSize = body.MaxStackSize;

            // 保存本地變量信息
            IDictionary<int, LocalVariable> vars = new SortedList<int, LocalVariable>();
            foreach (LocalVariableInfo varInfo in body.LocalVariables)
            {
                // Each local keeps only its pinned flag and type handle, and the SortedList keeps
                // entries in ascending LocalIndex order.
                vars.Add(varInfo.LocalIndex, new LocalVariable(varInfo.IsPinned, varInfo.LocalType.TypeHandle));
            }
            state.LocalVariables = vars;

            // 保存IL token信息
            TokenOffset tokenOffset = new TokenOffset();
            IlReader ilReader = new IlReader(state.CodeBytes, dynamicMethod.Module);
            tokenOffset.Fields = ilReader.Fields;
            tokenOffset.Methods = ilReader.Methods;
            tokenOffset.Types = ilReader.Types;
            tokenOffset.LiteralStrings = ilReader.LiteralStrings;
            state.TokenOffset = tokenOffset;


            return state;
        }
    }
}
