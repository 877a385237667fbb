/*
 * Combines several validatable objects into one. Each of the four Validate overloads calls the
 * same method on every item in order and copies into one result set only the results of items that
 * reported invalid. An empty item array yields an empty, valid result.
 */
using Microsoft.Practices.EnterpriseLibrary.Validation;

namespace Galrovel.Common.Validation
{
  public class ValidatableMerger : IValidatable
  {
    IValidatable[] _itemsToMerge;

    public ValidatableMerger(params IValidatable[] itemsToMerge)
    {
      _itemsToMerge = itemsToMerge;
    }

    public IValidatable[] GetItemsToMerge()
    {
      // Returns a shallow copy so callers cannot replace entries in the merged array.
      return (IValidatable[])_itemsToMerge.Clone();
    }

    public ValidationResults Validate()
    {
      ValidationResults ret = new ValidationResults();
      ValidationResults tmp;

      foreach (var item in _itemsToMerge)
      {
        tmp = item.Validate();

        // Valid results are skipped; e.g. items returning valid, two errors and one error give
        // three entries.
        if (!tmp.IsValid)
          ret.AddAllResults(tmp);
      }

      return ret;
    }

    public ValidationResults Validate(string ruleSet)
    {
      ValidationResults ret = new ValidationResults();
      ValidationResults tmp;

      foreach (var item in _itemsToMerge)
      {
        tmp = item.Validate(ruleSet);

        if (!tmp.IsValid)
          ret.AddAllResults(tmp);
      }

      return ret;
    }

    public ValidationResults ValidateProperty(string propertyName)
    {
      ValidationResults ret = new ValidationResults();
      ValidationResults tmp;

      foreach (var item in _itemsToMerge)
      {
        tmp = item.ValidateProperty(propertyName);

        if (!tmp.IsValid)
          ret.AddAllResults(tmp);
      }

      return ret;
    }

    public ValidationResults ValidateProperty(string propertyName, string ruleSet)
    {
      ValidationResults ret = new ValidationResults();
      ValidationResults tmp;

      foreach (var item in _itemsToMerge)
      {
        tmp = item.ValidateProperty(propertyName, ruleSet);

        if (!tmp.IsValid)
          ret.AddAllResults(tmp);
      }

      return ret;
    }
  }
}
