namespace GALROVEL.FilterEditor.Library {
    using System.Xml.Serialization;

    /// <summary>
    /// An enum representing an operator which joins conditional clauses.
    /// </summary>
    [System.Serializable()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public enum GroupOperator
    {

        /// <summary>
        /// Conditional clauses a joined by 'and'
        /// </summary>
        And,

        /// <summary>
        /// Conditional clauses a joined by 'not and'
        /// </summary>
        NotAnd,

        /// <summary>
        /// Conditional clauses a joined by 'or'
        /// </summary>
        Or,

        /// <summary>
        /// Conditional clauses a joined by 'not or'
        /// </summary>
        NotOr,
    }
}
