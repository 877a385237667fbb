/*
 * Maps the Search entity of the BackupSolutionModel to a change-tracked EntityObject, keyed by Id,
 * that holds a suggestion text and its rank; each setter reports its change to the owning context,
 * and the class has no relationships.
 */
namespace ApplicationServer.Data
{
    using System;
    using System.Data.Entity.Core.Objects.DataClasses;
    using System.Runtime.Serialization;

    [Serializable()]
    [EdmEntityTypeAttribute(NamespaceName="BackupSolutionModel", Name="Search")]
    [DataContract(IsReference=true)]
    public class Search : EntityObject
    {
        /// <summary>
        /// All three properties are non-nullable, so the factory covers the whole entity; passing
        /// null for suggestionText fails inside the SuggestionText setter.
        /// </summary>
        public static Search CreateSearch(long id, string suggestionText, int rank)
        {
            return new Search(){Id = id, SuggestionText = suggestionText, Rank = rank};
        }

        private long _Id;
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int64 Id
        {
            get
            {
                return _Id;
            }
            set
            {
                // An unchanged key skips the change report.
                if (_Id != value)
                {
                    this.ReportPropertyChanging("Id");
                    _Id = StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("Id");
                }
            }
        }

        private string _SuggestionText;
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.String SuggestionText
        {
            get
            {
                return _SuggestionText;
            }
            set
            {
                this.ReportPropertyChanging("SuggestionText");
                // The false argument makes SetValidValue throw a ConstraintException on null, so a
                // Search can never hold a null suggestion.
                _SuggestionText = StructuralObject.SetValidValue(value, false);
                this.ReportPropertyChanged("SuggestionText");
            }
        }

        private int _Rank;
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int32 Rank
        {
            get
            {
                return _Rank;
            }
            set
            {
                // Rank takes any int; no ordering or range is checked here.
                this.ReportPropertyChanging("Rank");
                _Rank = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("Rank");
            }
        }

    }
}
