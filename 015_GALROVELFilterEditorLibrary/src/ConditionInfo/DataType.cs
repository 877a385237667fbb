namespace GALROVEL.FilterEditor.Library.ConditionInfo
{
    /// <summary>
    /// A list of enums which defines a type of cell's value
    /// in a conditional clause.
    /// </summary>
    public enum DataType
    {
        /// <summary>
        /// Defines a cell's value stores a string and is displayed in a textbox.
        /// </summary>
        SimpleString = 1,
        /// <summary>
        /// Defines a cell's value stores a string, is displayed in a comboBox and has no nodes, i.e. has flat list.
        /// </summary>
        FlatListString = 2,
        /// <summary>
        /// Defines a cell's value stores a string, is displayed in a comboBox and has nodes, i.e. has tree list.
        /// </summary>
        TreeListString = 3,
        /// <summary>
        /// Defines a cell's value stores a number and is displayed in a numerixcTextBox.
        /// </summary>
        SimpleNumeric = 4,
        /// <summary>
        /// Defines a cell's value stores a number, is displayed in a comboBox and has no nodes, i.e. has flat list.
        /// </summary>
        FlatListNumeric = 5,
        /// <summary>
        /// Defines a cell's value stores a number, is displayed in a comboBox and has nodes, i.e. has tree list.
        /// </summary>
        TreeListNumeric = 6,
        /// <summary>
        /// Defines a cell's value stores a date and is displayed in a dateTimePicker.
        /// </summary>
        SimpleDate = 7,
        /// <summary>
        /// Defines a cell's value stores a time and is displayed in a dateTimePicker.
        /// </summary>
        SimpleTime = 8,
        /// <summary>
        /// Defines a cell's value stores a date and is displayed in a dateTimePicker with a calendar.
        /// </summary>
        CalendarDate = 9,
    }
}
