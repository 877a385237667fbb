namespace GALROVEL.FilterEditor.Library.ConditionInfo
{
    /// <summary>
    /// An enum describing the mode to visualise a text of
    /// conditions stored in data grid.
    /// </summary>
    public enum PreviewMode
    {
        /// <summary>
        /// A text of the conditions is build as simple as posible.
        /// </summary>
        Simple,
        /// <summary>
        /// A text of the conditions is build like an SQL script.
        /// </summary>
        Sql,
    }
}
