using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Galrovel.Common.Validation
{
    /// <summary>
    /// The results of one validation, each wrapping the validation library's result.
    /// </summary>
    [Serializable]
    public class ValidationResults : IEnumerable<ValidationResult>
    {
        private readonly List<ValidationResult> _results = new List<ValidationResult>();

        public ValidationResults()
        {
        }

        public ValidationResults(Microsoft.Practices.EnterpriseLibrary.Validation.ValidationResults results)
        {
            _results.AddRange(results.Select(r => new ValidationResult(r)));
        }

        public bool IsValid { get { return _results.Count == 0; } }

        public void AddAllResults(IEnumerable<ValidationResult> results)
        {
            _results.AddRange(results);
        }

        /// <summary>The messages, one a line.</summary>
        public string GetAllMessages()
        {
            return string.Join(Environment.NewLine, _results.Select(r => r.Message));
        }

        public IEnumerator<ValidationResult> GetEnumerator()
        {
            return _results.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// The results of validating a control's contents, with the control.
    /// </summary>
    public class ControlValidationResults : ValidationResults
    {
        public ControlValidationResults(ValidationResults results, System.Windows.Forms.Control control)
        {
            AddAllResults(results);
            Control = control;
        }

        public System.Windows.Forms.Control Control { get; private set; }
    }
}
