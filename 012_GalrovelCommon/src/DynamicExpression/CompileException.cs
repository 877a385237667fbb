/*
 * Exception that carries the compiler error collection and the source text of a failed compile.
 * Serialization writes the errors under the key "Errors", and the protected constructor reads them
 * back under that same key.
 */
using System;
using System.CodeDom.Compiler;
using System.Runtime.Serialization;

namespace Galrovel.Common.DynamicExpression
{
	[Serializable]
	public class CompileException : ApplicationException, ISerializable
	{
		private CompilerErrorCollection _errors;
		private string _sourceCode;
				
		/// <summary>
		/// Base data is written first, then the errors, under the key the protected constructor
		/// reads.
		/// </summary>
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			info.AddValue("Errors", _errors);
		}

		protected CompileException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			_errors = (CompilerErrorCollection)info.GetValue("Errors", typeof(CompilerErrorCollection));
		}

		public CompileException(string message)
			: base(message)
		{
		}

		public CompileException(CompilerErrorCollection errors, string source)
		{
			_errors = errors;
			_sourceCode = source;
		}

		public CompilerErrorCollection CompileErrors
		{
			get { return _errors; }
		}

		public string SourceCode
		{
			get { return _sourceCode;}
		}
	}
}
