/*
 * Validates the IValidatable items bound to a DataGridView against RuleSet and shows the messages
 * in the row's or cell's ErrorText. It reacts to RowValidating and CellValidated. Besides each
 * item's own rules, it walks the grid's BindingSource chain to find a parent IValidatable and the
 * property on it that holds the list. Unique-value failures reported on that property are merged
 * in when they name the item. SetControl must run first, because it captures the UI culture and
 * subscribes to the events. ForceValidate checks everything at once, and Dispose unsubscribes and
 * clears Grid.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using Microsoft.Practices.EnterpriseLibrary.Validation;
using System.Globalization;
using System.Threading;
using System.Text;
using System.Linq;
using System.Reflection;

namespace Galrovel.Common.Validation
{
    internal class DataGridViewValidators : IControlCustomValidator, IDisposable
    {
        /// <summary>
        /// Grid is assigned before subscribing because both handlers read Grid.
        /// </summary>
        public void SetGrid(DataGridView grid)
        {
            Grid = grid;
            RegisterInGridEvents(grid);
        }

        public DataGridView Grid { get; private set; }
        public string RuleSet { get; set; }

        /// <summary>
        /// Only ThreadSafeAcquireDataBoundItem takes this lock, so reads of DataBoundItem happen
        /// one at a time.
        /// </summary>
        private readonly object _threadSafeAcquireDataBoundItemLock = new object();
        /// <summary>
        /// Stays null until SetControl stores the caller's UI culture. It is reapplied to the
        /// current thread before each validation so messages are formatted in that culture.
        /// </summary>
        private CultureInfo _currentUICulture = null;

        private void RegisterInGridEvents(DataGridView grid)
        {
            grid.RowValidating += new DataGridViewCellCancelEventHandler(grid_RowValidating);
            grid.CellValidated += new DataGridViewCellEventHandler(grid_CellValidated);
        }

        /// <summary>
        /// Runs the action directly on the calling thread. Both event handlers pass their
        /// validation through here.
        /// </summary>
        private void PerformValidation(Action a, DataGridViewRow row)
        {
            a();
        }

        /// <summary>
        /// Returns the parent object that owns the grid's list and puts the name of the list
        /// property in dependencyName. Example: the grid has no DataMember and its DataSource is a
        /// BindingSource with DataMember "Items" over an object P. Then src becomes P, the loop
        /// finds no further BindingSource, dependencyName becomes "Items", and P is returned.
        /// </summary>
        private object GetDataGirdSourceObject(out string dependencyName)
        {
            dependencyName = Grid.DataMember;
            // The parent name can only be taken from the chain while the grid itself has no
            // DataMember. Once a name is taken, later DataMembers descend into values instead.
            bool isIndirectEligible = (Grid.DataMember.IsEmpty());
            var src = Grid.DataSource;
            if (src != null)
            {
                var bs = src as BindingSource;
                if (bs != null)
                    src = bs.DataSource;
                while (bs != null)
                {
                    var nextBs = src as BindingSource;
                    if (nextBs != null)
                    {
                        if (bs.DataMember.IsEmpty())
                            src = nextBs.DataSource;
                        else
                        {
                            if (isIndirectEligible)
                            {
                                isIndirectEligible = false;
                                dependencyName = bs.DataMember;
                                src = nextBs.DataSource;
                            }
                            else
                            {
                                // Looks up the member on the next source's item properties and
                                // reads it from that source's Current item. If the member is
                                // missing, the method returns boxed true, and the callers' as
                                // IValidatable cast turns that into null.
                                PropertyDescriptor prop = nextBs.GetItemProperties(null).Cast<PropertyDescriptor>().Where(x => x.Name == bs.DataMember).FirstOrDefault();
                                if (prop == null) return true;
                                src = prop.GetValue(nextBs.Current);
                            }
                        }
                    }
                    else if (!bs.DataMember.IsEmpty())
                    {
                        if (!isIndirectEligible)
                        {
                            // Uses reflection when the next link is a plain object. If the
                            // property is not found, src stays unchanged.
                            var prop = src.GetType().GetProperty(bs.DataMember);
                            if (prop != null)
                                src = prop.GetValue(src, null);
                        }
                        else
                        {
                            dependencyName = bs.DataMember;
                            isIndirectEligible = false;
                        }
                    }
                    bs = nextBs;
                }
            }
            // Null means no DataMember appeared anywhere, so there is no parent to check.
            return isIndirectEligible ? null : src;
        }

        private object ThreadSafeAcquireDataBoundItem(DataGridViewRow row)
        {
            lock (_threadSafeAcquireDataBoundItemLock)
            {
                try
                {
                    // Any exception while reading DataBoundItem yields null, and callers treat
                    // that as nothing to validate.
                    return row.DataBoundItem;
                }
                catch
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Validates one bound property of the row's item and adds parent unique-value failures
        /// that name both this column's property and this exact object. It then sets the cell's
        /// ErrorText.
        /// </summary>
        private ValidationResults ValidateCell(DataGridViewCell cell)
        {
            string propertyName = cell.OwningColumn.DataPropertyName;
            var validatable = ThreadSafeAcquireDataBoundItem(cell.OwningRow) as IValidatable;
            if (propertyName == null || validatable == null)
                return new ValidationResults();

            Thread.CurrentThread.CurrentUICulture = _currentUICulture;
            string extraDependencyName;
            var gridSource = GetDataGirdSourceObject(out extraDependencyName) as IValidatable;
            IEnumerable<ValidationResult> indirectResults = null;
            if (gridSource != null && !extraDependencyName.IsEmpty())
            {
                var indirectResult = gridSource.ValidateProperty(extraDependencyName, RuleSet);
                if (!indirectResult.IsValid)
                {
                    // The query is lazy. It keeps only UniqueValidationResult entries that list
                    // this property and hold this item by reference, and it runs when Any and
                    // AddAllResults enumerate it.
                    indirectResults = indirectResult.Select(
                        sr => new { sr, un = sr.InternalResult as UniqueValidationResult }).Where(
                            a => a.un != null &&
                            a.un.Properties.Contains(propertyName) &&
                            a.un.NonUniqueObjects.Contains(validatable, (o1, o2) => object.ReferenceEquals(o1, o2))).Select(a => a.sr);
                }
            }
            var result = validatable.ValidateProperty(propertyName, RuleSet);
            if (indirectResults != null && indirectResults.Any())
                result.AddAllResults(indirectResults);
            try
            {
                // Invoke moves the ErrorText change to the grid's thread. A disposed grid is
                // ignored, and an InvalidOperationException is swallowed only when its message
                // mentions a modified collection.
                if (!Grid.IsDisposed)
                    Grid.Invoke(new MethodInvoker(() => cell.ErrorText = result.IsValid ? null : result.GetAllMessages()));
            }
            catch (ObjectDisposedException) { }
            catch (InvalidOperationException ex)
            {
                if (!ex.Message.Contains("Collection was modified"))
                    throw;
            }

            return result;
        }

        /// <summary>
        /// Validates the whole row object, then adds parent unique-value failures that hold this
        /// object by reference, whatever property they list. All messages go into the row's
        /// ErrorText.
        /// </summary>
        private ValidationResults ValidateRow(DataGridViewRow row)
        {
            Thread.CurrentThread.CurrentUICulture = _currentUICulture;
            var rowObject = ThreadSafeAcquireDataBoundItem(row) as IValidatable;
            string extraDependencyName;
            var gridSource = GetDataGirdSourceObject(out extraDependencyName) as IValidatable;
            IEnumerable<ValidationResult> indirectResults = null;
            if (gridSource != null && !extraDependencyName.IsEmpty())
            {
                var indirectResult = gridSource.ValidateProperty(extraDependencyName, RuleSet);
                if (!indirectResult.IsValid)
                {
                    indirectResults = indirectResult.Select(
                        sr => new { sr, un = sr.InternalResult as UniqueValidationResult }).Where(
                            a => a.un != null && a.un.NonUniqueObjects.Contains(rowObject, (o1, o2) => object.ReferenceEquals(o1, o2))).Select(a => a.sr);
                }
            }

            var finalResult = new ValidationResults();
            // Builds the row's error text: the object's combined messages come first, then one
            // line per indirect failure.
            var stb = new StringBuilder();
            if (rowObject != null)
            {
                var result = rowObject.Validate(RuleSet);
                if (!result.IsValid)
                {
                    stb.Append(result.GetAllMessages());
                    finalResult.AddAllResults(result);
                }
            }
            if (indirectResults != null && indirectResults.Any())
            {
                finalResult.AddAllResults(indirectResults);
                foreach (var item in indirectResults)
                    stb.AppendLine(item.Message);
            }
            try
            {
                if (!Grid.IsDisposed)
                    Grid.Invoke(new MethodInvoker(
                        () =>
                        {
                            // An empty builder clears any earlier row error.
                            if (stb.Length == 0)
                                row.ErrorText = null;
                            else
                                row.ErrorText = stb.ToString().TrimEnd('\n', '\r');
                        }));
            }
            catch (ObjectDisposedException) { }
            catch (InvalidOperationException ex)
            {
                if (!ex.Message.Contains("Collection was modified"))
                    throw;
            }

            // Contains both the direct and the indirect results, matching the text shown in
            // ErrorText.
            return finalResult;
        }

        private void UnRegisterGridEvents(DataGridView grid)
        {
            grid.RowValidating -= new DataGridViewCellCancelEventHandler(grid_RowValidating);
            grid.CellValidated -= new DataGridViewCellEventHandler(grid_CellValidated);
        }

        private void grid_RowValidating(object sender, DataGridViewCellCancelEventArgs e)
        {
            // An index of -1 marks a header position, which has no bound item.
            if (e.RowIndex == -1 || e.ColumnIndex == -1)
                return;

            // A current row with uncommitted edits is skipped, so validation waits until its edits
            // are committed.
            if ((Grid.CurrentRow != null &&
                    Grid.CurrentRow.Index == e.RowIndex
                    && Grid.IsCurrentRowDirty))
                return;

            var grid = Grid;
            Action a = () =>
                {
                    if (grid.Rows.Count == 0) //بحث در غرامت ارجاعی 58-12 کارگزینی به خاطر حذف نشدن سطر در خطای 27 2>1 به وجود امده 10/01/93
                        return;
                    ValidateRow(grid.Rows[e.RowIndex]);
                };
            PerformValidation(a, grid.Rows[e.RowIndex]);
        }

        /// <summary>
        /// Validates only the cell's own bound property, after the grid has accepted its value.
        /// </summary>
        private void grid_CellValidated(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex == -1 || e.ColumnIndex == -1)
                return;

            var grid = Grid;
            Action a = () =>
                {
                    if (grid.Rows.Count == 0) //بحث در غرامت ارجاعی 58-12 کارگزینی به خاطر حذف نشدن سطر در خطای 27 2>1 به وجود امده 10/01/93
                        return;
                    ValidateCell(grid[e.ColumnIndex, e.RowIndex]);
                };
            PerformValidation(a, grid.Rows[e.RowIndex]);
        }

        #region IControlCustomValidator Members

        /// <summary>
        /// The culture is captured from the thread that wires up the validator. Any control other
        /// than a DataGridView throws ArgumentException.
        /// </summary>
        void IControlCustomValidator.SetControl(Control c)
        {
            _currentUICulture = System.Threading.Thread.CurrentThread.CurrentUICulture;
            var g = c as DataGridView;
            if (g == null)
                throw new ArgumentException("Control must be of type DataGridView for this custom validator", "c");

            SetGrid(g);
        }

        Control IControlCustomValidator.Control
        {
            get { return Grid; }
        }

        #endregion

        /// <summary>
        /// Every row and every cell is checked, so all error texts are refreshed. Only the row
        /// results go into the returned value; the cell results only update ErrorText.
        /// </summary>
        public ControlValidationResults ForceValidate()
        {
            var result = new ValidationResults();
            foreach (DataGridViewRow row in Grid.Rows)
            {
                result.AddAllResults(ValidateRow(row));
                foreach (DataGridViewCell cell in row.Cells)
                    ValidateCell(cell);
            }
            return new ControlValidationResults(result, Grid);
        }

        #region IDisposable Members

        /// <summary>
        /// Grid is null afterwards, so no other member should be called after this.
        /// </summary>
        public void Dispose()
        {
            UnRegisterGridEvents(Grid);
            Grid = null;
        }

        #endregion
    }
}
