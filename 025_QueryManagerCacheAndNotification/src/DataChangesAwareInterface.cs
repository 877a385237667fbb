namespace QueryManagerCacheAndNotification
{
    /// <summary>
    /// A business object that handles the data-layer events of DataToBusinessSynthesizer: the "ing"
    /// calls come while the context saves, the "ed" calls after the save.
    /// </summary>
    public interface DataChangesAwareInterface
    {
        void onAddingEntity(object value, string typeOfValue, string userUniqueIdentifier);
        void onDeletingEntity(object value, string typeOfValue, string userUniqueIdentifier);
        void onChangingEntity(object oldValue, object currentValue, string typeOfValue, string userUniqueIdentifier);
        void onMaterializingEntity(object entity, string typeOfValue, string userUniqueIdentifier);
        void onEntityAdded(object value, string typeOfValue, string userUniqueIdentifier);
        void onEntityDeleted(object value, string typeOfValue, string userUniqueIdentifier);
        void onEntityChanged(object oldValue, object currentValue, string typeOfValue, string userUniqueIdentifier);
        void onEntityMaterialized(object entity, string typeOfValue, string userUniqueIdentifier);
    }
}
