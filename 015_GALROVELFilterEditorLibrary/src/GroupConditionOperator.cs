namespace GALROVEL.FilterEditor.Library {
    using System.Xml.Serialization;

    /// <summary>
    /// A types of conditional clauses which build a criteria for a filter search engine
    /// </summary>
    [System.Serializable()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public enum GroupConditionOperator
    {

        /// <remarks/>
        Equal,

        /// <remarks/>
        DoseNotEqual,

        /// <remarks/>
        IsGreaterThan,

        /// <remarks/>
        IsGreaterThanOrEqual,

        /// <remarks/>
        IsLessThan,

        /// <remarks/>
        IsLessThanOrEqual,

        /// <remarks/>
        Contains,

        /// <remarks/>
        DoseNotContains,

        /// <remarks/>
        BeginsWith,

        /// <remarks/>
        EndsWith,

        /// <remarks/>
        IsLike,

        /// <remarks/>
        IsNotLike,

        /// <remarks/>
        IsBlank,

        /// <remarks/>
        IsNotBlank,

        /// <remarks/>
        IsBetween,

        /// <remarks/>
        IsNotBetween,

        /// <remarks/>
        IsAnyOf,

        /// <remarks/>
        IsNoneOf,
    }
}
