using System;
using Microsoft.Practices.EnterpriseLibrary.Validation;
using Microsoft.Practices.EnterpriseLibrary.Validation.Validators;

namespace Galrovel.Common.Validation {
  /// <summary>
  /// Applies a <see cref="ExpressionValidator&lt;T&gt;"/> to a bound property of the validated type.
  /// </summary>
  public class ExpressionValidatorAttribute : ValueValidatorAttribute {
    /// <inheritdoc/>
    protected override Validator DoCreateValidator(System.Type targetType) {
      // The closed validator type is built at runtime so it matches whatever property type the
      // attribute is applied to.
      Type type = typeof(ExpressionValidator<>).MakeGenericType(targetType);
      // Either comma or semicolon separates entries, so "A;B,C" gives three; empty entries are
      // kept, and a null setting stays null.
      var xu = ExtraUsings?.Split(',', ';');
      var xr = ExtraReferences?.Split(',', ';');
      // Arguments are matched to an ExpressionValidator constructor by position, so this order
      // must not change.
      return (Validator)Activator.CreateInstance(type, Tag, Negated, Expression, xu, xr);
    }
    /// <summary>
    /// The expression to validate with
    /// </summary>
    public string Expression { get; set; }

    /// <summary>
    /// Gets or sets the extra usings.
    /// </summary>
    /// <value>The extra usings.</value>
    public string ExtraUsings { get; set; }
    /// <summary>
    /// Gets or sets the extra references.
    /// </summary>
    /// <value>The extra references.</value>
    public string ExtraReferences { get; set; }
  }
}
