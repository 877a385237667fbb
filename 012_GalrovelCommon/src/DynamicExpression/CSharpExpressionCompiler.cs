/*
 * Compiles one C# expression into a one-parameter method at run time. The expression is placed in
 * a generated class inside a source template. That source is compiled in memory with CodeDom
 * against a fixed set of assemblies plus those holding the parameter and return types. The new
 * method is then found by reflection and handed to GetMethodState. GetTypeName turns runtime
 * types, including nullable and generic ones, into C# spellings for the template.
 */
using System;
using System.CodeDom.Compiler;
using System.Reflection;
using System.Collections.Generic;
using Microsoft.CSharp;
using System.Text;

namespace Galrovel.Common.DynamicExpression
{
    public class CSharpExpressionCompiler : BaseExpressionCompiler, IExpressionCompiler
    {
        /// <summary>
        /// Returns the state built from the compiled method. If results.Errors has any entry,
        /// CompileException is thrown with the generated source, so callers can see exactly what
        /// was compiled.
        /// </summary>
        public DynamicMethodState CompileExpression(string expression, Type returnType, Type parameterType, string parameterName, string[] extraUsings, string[] extraReferences)
        {
            DynamicMethodState state = null;

            // 創建編譯器
            Dictionary<string, string> compilerOptions = new Dictionary<string, string>();
            // Takes the major.minor part of the image runtime version, so "v4.0.30319" gives
            // "4.0". Anything below 3.5 is raised to 3.5 before it is passed to the provider as
            // "v" plus that text.
            string runtimecompilerVersion = (Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).ImageRuntimeVersion.Substring(1, 3);
            if (float.Parse(runtimecompilerVersion) < 3.5f)
                runtimecompilerVersion = "3.5";
            compilerOptions.Add("CompilerVersion", "v" + runtimecompilerVersion);
            CodeDomProvider compiler = new CSharpCodeProvider(compilerOptions);

            // 設置編譯選項
            CompilerParameters options = new CompilerParameters();
            options.ReferencedAssemblies.Add("System.dll");
            options.ReferencedAssemblies.Add("System.Windows.Forms.dll");
            options.ReferencedAssemblies.Add("Galrovel.Common.dll");
            options.ReferencedAssemblies.Add("System.Data.dll");
            options.ReferencedAssemblies.Add("System.Core.dll");
            options.ReferencedAssemblies.Add("System.Xml.dll");
            // The assemblies of the return and parameter types are referenced by file location, so
            // the generated signature can name those types.
            options.ReferencedAssemblies.Add(returnType.Assembly.Location);
            options.ReferencedAssemblies.Add(parameterType.Assembly.Location);
            if (extraReferences != null) options.ReferencedAssemblies.AddRange(extraReferences);
            // In-memory generation lets CompiledAssembly be read back below without a file path.
            options.GenerateInMemory = true;
            options.TreatWarningsAsErrors = false;
            options.IncludeDebugInformation = false;
            options.CompilerOptions = "/optimize";


            // 動態構造主程序
            string assemblyName = "DynamicExpression";
            // Placeholders are {0} class, {1} return type, {2} method, {3} parameter type, {4}
            // parameter name, {5} the expression as the returned value, {6} namespace and {7}
            // using lines. Doubled braces come out as literal braces in string.Format.
            string classTemplateCode = @"
{7}
namespace {6}
{{
    public class {0}
    {{
        public {1} {2}({3} {4})
        {{
            return {5};
        }}
    }}
}}
";

            // The "N" GUID format gives 32 hex digits with no dashes, so each call gets valid,
            // distinct class and method identifiers.
            string className = "Class_" + Guid.NewGuid().ToString("N");
            string methodName = "Method_" + Guid.NewGuid().ToString("N");
            string returnTypeName = this.GetTypeName(returnType);
            string parameterTypeName = this.GetTypeName(parameterType);

            List<string> usings = new List<string>();
            usings.Add("System");
            usings.Add("System.Linq");
            usings.Add("Galrovel.Common");
            if (extraUsings != null) usings.AddRange(extraUsings);

            // Each namespace becomes one "using X;" line, inserted at {7}.
            StringBuilder strUsings = new StringBuilder();
            foreach (string us in usings)
                strUsings.AppendFormat("using {0};\n", us);

            if (!usings.Contains(returnType.Namespace)) usings.Add(returnType.Namespace);
            if (!usings.Contains(parameterType.Namespace)) usings.Add(parameterType.Namespace);

            string code = string.Format(classTemplateCode
                , className
                , returnTypeName
                , methodName
                , parameterTypeName
                , parameterName
                , expression
                , assemblyName
                , strUsings);

            // 編譯程序
            CompilerResults results = compiler.CompileAssemblyFromSource(options, code);

            if (results.Errors.Count > 0)
            {
                throw new CompileException(results.Errors, code);
            }

            // 讀取剛剛構造的類
            Type type = results.CompiledAssembly.GetType(assemblyName + "." + className);
            MethodInfo method = type.GetMethod(methodName);

            state = GetMethodState(method);

            return state;
        }

        /// <summary>
        /// Non-generic types use FullName. Nullable&lt;Int32&gt; becomes "System.Int32?". Other
        /// generics drop the two-character arity suffix from the definition's name and recurse into
        /// the arguments, so List&lt;string&gt; gives
        /// "System.Collections.Generic.List&lt;System.String&gt;".
        /// </summary>
        private string GetTypeName(Type type)
        {
            string returnTypeName = type.FullName;
            if (type.IsGenericType)
            {
                Type genericType = type.GetGenericTypeDefinition();
                if (genericType == typeof(Nullable<>))
                {
                    Type baseType = Nullable.GetUnderlyingType(type);
                    returnTypeName = baseType.FullName + "?";
                }
                else
                {
                    Type[] types = type.GetGenericArguments();
                    returnTypeName = genericType.FullName.Substring(0, genericType.FullName.Length - 2) + "<";
                    for (int i = 0; i < types.Length; i++)
                    {
                        if (i > 0) returnTypeName += ",";
                        returnTypeName += this.GetTypeName(types[i]);
                    }
                    returnTypeName += ">";
                }
            }
            return returnTypeName;
        }
    }
}
