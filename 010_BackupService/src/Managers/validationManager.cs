/*
 * Receives entity lifecycle callbacks through DataChangesAwareInterface: four hooks named for an
 * action in progress (adding, deleting, changing, materializing) and four for a finished one, each
 * given the value, a type string and a user identifier. Every handler body is empty, so each call
 * returns without acting.
 */
using QueryManagerCacheAndNotification;

namespace BackupService.Managers
{
    public class validationManager : DataChangesAwareInterface
    {
        /// <summary>
        /// Set once by the constructor, which stores the given reference without checking it for
        /// null.
        /// </summary>
        private DataToBusinessSynthesizer.DataToBusinessSynthesizer dataToBusinessSynthesizer;
        public validationManager(DataToBusinessSynthesizer.DataToBusinessSynthesizer dataToBusinessSynthesizer)
        {
            this.dataToBusinessSynthesizer = dataToBusinessSynthesizer;
        }


        public void onAddingEntity(object value, string typeOfValue, string userUniqueIdentifier)
        {

        }

        public void onDeletingEntity(object value, string typeOfValue, string userUniqueIdentifier)
        {

        }

        /// <summary>
        /// Takes both the prior and the new value, unlike the single-value hooks.
        /// </summary>
        public void onChangingEntity(object oldValue, object currentValue, string typeOfValue, string userUniqueIdentifier)
        {

        }

        public void onMaterializingEntity(object entity, string typeOfValue, string userUniqueIdentifier)
        {

        }

        public void onEntityAdded(object value, string typeOfValue, string userUniqueIdentifier)
        {

        }

        public void onEntityDeleted(object value, string typeOfValue, string userUniqueIdentifier)
        {

        }

        /// <summary>
        /// Like onChangingEntity, gets both old and current values.
        /// </summary>
        public void onEntityChanged(object oldValue, object currentValue, string typeOfValue, string userUniqueIdentifier)
        {

        }

        public void onEntityMaterialized(object entity, string typeOfValue, string userUniqueIdentifier)
        {

        }
    }
}
