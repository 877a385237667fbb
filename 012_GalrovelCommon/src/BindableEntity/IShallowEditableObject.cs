/*
 * Adds ShallowBeginEdit to the snapshot-named edit contract, and restates the inherited CancelEdit
 * and EndEdit snapshot signatures.
 */
namespace Galrovel.Common.BindableEntity
{
    public interface IShallowEditableObject : IEditableObject, System.ComponentModel.IEditableObject
    {
        void ShallowBeginEdit(string snapshotName);

        void CancelEdit(string snapshotName);

        void EndEdit(string snapshotName);
    }
}
