using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace Galrovel.Common.BindableEntity
{
  /// <summary>
  /// The string filter of the view: conditions "Property op value" joined by AND, where op is one of
  /// = &lt;&gt; != &lt; &lt;= &gt; &gt;= or LIKE (with % as wildcard), and text values may be quoted ('x').
  /// Values are converted to the property's type with its type converter, in the invariant culture.
  /// An empty filter string removes the filter.
  /// </summary>
  partial class BindingListView
  {
    private static readonly Regex conditionRegex = new Regex(
      @"^\s*\[?(?<prop>\w+)\]?\s*(?<op><>|!=|<=|>=|=|<|>|\bLIKE\b)\s*(?<value>.*?)\s*$",
      RegexOptions.IgnoreCase | RegexOptions.ExplicitCapture);

    private Predicate<object> CreatePredicateByFilterString(string filter)
    {
      if (filter.IsEmpty())
        return null;

      var conditions = Regex.Split(filter, @"\s+AND\s+", RegexOptions.IgnoreCase)
        .Select(CreateCondition)
        .ToList();
      return item => conditions.All(c => c(item));
    }

    private Func<object, bool> CreateCondition(string condition)
    {
      var m = conditionRegex.Match(condition);
      if (!m.Success)
        throw new ArgumentException("Invalid filter condition: " + condition);

      var propertyName = m.Groups["prop"].Value;
      var op = m.Groups["op"].Value.ToUpperInvariant();
      var text = m.Groups["value"].Value;
      if (text.Length >= 2 && text[0] == '\'' && text[text.Length - 1] == '\'')
        text = text.Substring(1, text.Length - 2).Replace("''", "'");

      if (op == "LIKE")
      {
        var like = new Regex("^" + Regex.Escape(text).Replace("%", ".*") + "$", RegexOptions.IgnoreCase);
        return item => like.IsMatch(Convert.ToString(FindProperty(item, propertyName).GetValue(item), CultureInfo.InvariantCulture) ?? string.Empty);
      }

      return item =>
      {
        var property = FindProperty(item, propertyName);
        var value = property.GetValue(item);
        var type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
        var other = TypeDescriptor.GetConverter(type).ConvertFromString(null, CultureInfo.InvariantCulture, text);
        var compare = Comparer.Default.Compare(value, other);
        switch (op)
        {
          case "=": return compare == 0;
          case "<>":
          case "!=": return compare != 0;
          case "<": return compare < 0;
          case "<=": return compare <= 0;
          case ">": return compare > 0;
          default: return compare >= 0;
        }
      };
    }

    private static PropertyDescriptor FindProperty(object item, string propertyName)
    {
      var property = TypeDescriptor.GetProperties(item).Find(propertyName, true);
      if (property == null)
        throw new ArgumentException("Unknown filter property: " + propertyName);
      return property;
    }
  }
}
