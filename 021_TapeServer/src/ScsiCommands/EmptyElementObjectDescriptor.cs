/*
 * Carries an empty element selector, which starts as anyEmptyDataTransferElement until a caller
 * changes it.
 */
namespace TapeServer.ScsiCommands
{
  public  class EmptyElementObjectDescriptor
    {
        public EmptyElementSelector emptyElementSelector;
        public EmptyElementObjectDescriptor()
        {
            emptyElementSelector = EmptyElementSelector.anyEmptyDataTransferElement;
        }
    }
}
