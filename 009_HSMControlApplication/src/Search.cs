/*
 * Maps the BackupSolutionModel entity Search, a long Id with a required SuggestionText and an int
 * Rank, onto an Entity Framework EntityObject with no relationships. CreateSearch fills all three
 * members. Each setter notifies the change tracker around the field write.
 */
namespace HSMControlApplication
{
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference = true)]
    [global::System.Serializable()]
    [global::System.Data.Entity.Core.Objects.DataClasses.EdmEntityTypeAttribute(NamespaceName="BackupSolutionModel", Name="Search")]
    public class Search : global::System.Data.Entity.Core.Objects.DataClasses.EntityObject
    {
        /// <summary>
        /// All three properties are non-nullable, so the factory sets every one; a null
        /// suggestionText throws from its setter before the entity is returned.
        /// </summary>
        public static Search CreateSearch(long id, string suggestionText, int rank)
        {
            Search search = new Search();
            search.Id = id;
            search.SuggestionText = suggestionText;
            search.Rank = rank;
            return search;
        }
        #region Primitive Properties
    
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public long Id
        {
            get
            {
                return _Id;
            }
            set
            {
                // Only a differing key triggers ReportPropertyChanging/ReportPropertyChanged;
                // re-assigning the current Id is a no-op.
                if (_Id != value)
                {
                    this.ReportPropertyChanging("Id");
                    _Id = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("Id");
                }
            }
        }
        private long _Id;
    
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string SuggestionText
        {
            get
            {
                return _SuggestionText;
            }
            set
            {
                // Reports a change on every assignment, even when the text is unchanged.
                this.ReportPropertyChanging("SuggestionText");
                // With false as the nullability flag, a null text throws a ConstraintException
                // rather than being stored.
                _SuggestionText = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, false);
                this.ReportPropertyChanged("SuggestionText");
            }
        }
        private string _SuggestionText;
    
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Rank
        {
            get
            {
                return _Rank;
            }
            set
            {
                // Rank is a plain int with no range check here; any value, negative included, is
                // stored as given and reported as a change.
                this.ReportPropertyChanging("Rank");
                _Rank = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("Rank");
            }
        }
        private int _Rank;

        #endregion
    }
}
