/*
 * Adds BeginEdit, CancelEdit and EndEdit overloads that take a snapshot name to the framework's
 * IEditableObject.
 */
namespace Galrovel.Common.BindableEntity
{
    public interface IEditableObject : System.ComponentModel.IEditableObject
    {
        void BeginEdit(string snapshotName);

        void CancelEdit(string snapshotName);

        void EndEdit(string snapshotName);
    }
}
