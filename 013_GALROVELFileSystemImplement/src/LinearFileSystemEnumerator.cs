/*
 * Walks an in-memory directory index depth first as a flat sequence, returning each directory and
 * each selected file as a clone whose Parent points at the clone of the directory it came from.
 * The walk keeps one list and an index into it. Entering a subdirectory pushes the outer list and
 * position onto a stack, and reaching a list's end pops them and carries on after that
 * subdirectory. Files are filtered by a wildcard name pattern and dates, while depth is bounded by
 * the search option and level.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using GALROVEL.FileSystem.Index;

namespace GALROVEL.FileSystemImplement
{
    internal class LinearFileSystemEnumerator : IEnumerator<object>
    {
        /// <summary>
        /// The list now being walked; it is replaced on each descent and restored on each pop.
        /// </summary>
        private List<object> _contents;
        private readonly string _searchPattern;
        private readonly SearchOption _searchOption;
        private readonly int _level;
        /// <summary>
        /// Index into _contents of the item last returned; it is -1 before the first step of a
        /// list, so MoveNext's increment lands on 0.
        /// </summary>
        private int currentItem = -1;

        private readonly System.DateTime? _selectByNotAccessedFrom;
        private readonly System.DateTime? _selectByModifiedAfterDateTime;
        private readonly System.DateTime? _selectByCreateAfterDateTime;
        private readonly System.Boolean? _selectByArchiveBit;


        /// <summary>
        /// Saved place in an outer list: its contents, the index of the subdirectory entered from
        /// it, and that subdirectory's clone, which serves as Parent for items found below it.
        /// </summary>
        class State
        {
            public directory Directory { get; set; }
            public List<object> contents { get; set; }
            public int Position { get; set; }
        }

        private System.Collections.Generic.Stack<State> StackOfContents = new System.Collections.Generic.Stack<State>();

        public LinearFileSystemEnumerator(bool withOrWithoutParentDirectory, directory directory,
            string searchPattern, System.IO.SearchOption searchOption, System.DateTime? selectByNotAccessedFrom, System.DateTime? selectByModifiedAfterDateTime, System.DateTime? selectByCreateAfterDateTime, System.Boolean? selectByArchiveBit,
            int level)
        {
            _contents = directory.contents;

            // The pushed one-item frame is never returned itself. When the children run out,
            // popping it sets the index to 0, the next step hits the end of that one-item list,
            // and the empty stack ends the walk. Until then its clone is the Parent of the
            // top-level items.
            if (withOrWithoutParentDirectory)
            {
                var dirClone = (directory)directory.CloneWithNoContents();
                dirClone.Parent = null;

                StackOfContents.Push(new State
                {
                    contents = new List<object>(new object[] { dirClone }),
                    Directory = dirClone,
                    Position = 0,
                });
            }

            _searchPattern = searchPattern;
            _searchOption = searchOption;
            _selectByNotAccessedFrom = selectByNotAccessedFrom;
            _selectByModifiedAfterDateTime = selectByModifiedAfterDateTime;
            _selectByCreateAfterDateTime = selectByCreateAfterDateTime;
            _selectByArchiveBit = selectByArchiveBit;
            _level = level;
        }

        /// <summary>
        /// Null until the first successful MoveNext.
        /// </summary>
        public object Current { get; private set; }

        public void Dispose()
        {
        }

        public bool MoveNext()
        {
            currentItem = currentItem + 1;

            // An empty directory reaches this at once, since -1 + 1 equals a Count of 0.
            if (currentItem == _contents.Count)
            {
                if (StackOfContents.Count > 0)
                {
                    var last = StackOfContents.Pop();

                    _contents = last.contents;
                    // Restoring the subdirectory's own index makes the recursive call step to the
                    // entry after it.
                    currentItem = last.Position;

                    return MoveNext();
                }
                else
                {
                    return false;
                }
            }

            var item = _contents[currentItem];

            // Files that fail the search pattern or a date filter are stepped over in a loop, so a
            // long run of them does not deepen the stack; at the end of the list the pop above
            // runs. Directories are always returned, so the entries below them keep their Parent.
            // The index holds no archive bit, so that filter is not applied.
            while (item is file skipped && !IsSelected(skipped))
            {
                if (++currentItem == _contents.Count)
                {
                    // Stepping back one lets the recursive call's increment land on the end again,
                    // so the pop branch above handles it.
                    currentItem--;
                    return MoveNext();
                }
                item = _contents[currentItem];
            }

            if (item is directory directory)
            {
                var itemClone = (directory)directory.CloneWithNoContents();

                if (StackOfContents.Count > 0)
                    itemClone.Parent = StackOfContents.Peek().Directory;
                else
                    itemClone.Parent = null;


                this.Current = itemClone;

                //ovo znaci ako je trazen nivo dubine 1 ali imamo na steku vec 1, onda ne ulazimo, ali ako je level -1 onda su svi bitni
                // TopDirectoryOnly never goes below the listed directory.
                if ((this._level - 1 > StackOfContents.Count || this._level == -1) && _searchOption == SearchOption.AllDirectories)
                {
                    // Position is this directory's index, so after its contents are done the walk
                    // resumes with its next sibling.
                    StackOfContents.Push(new State() { contents = _contents, Directory = itemClone, Position = currentItem });
                    _contents = directory.contents;
                    currentItem = -1;
                }

                return true;
            }
            else if (item is file fileItem)
            {
                var itemClone = (file)fileItem.Clone();

                if (StackOfContents.Count > 0)
                    itemClone.Parent = StackOfContents.Peek().Directory;
                else
                    itemClone.Parent = null;

                this.Current = itemClone;
                return true;
            }
            else
            {
                // Only directory and file entries are handled in contents.
                throw new System.NotSupportedException();
            }
        }

        private bool IsSelected(file fileItem)
        {
            // The wildcard pattern becomes an anchored, case-insensitive regex: "*.txt" escapes to
            // "\*\.txt" and turns into "^.*\.txt$", and ? matches exactly one character.
            if (!string.IsNullOrEmpty(_searchPattern) && !Regex.IsMatch(fileItem.name,
                    "^" + Regex.Escape(_searchPattern).Replace(@"\*", ".*").Replace(@"\?", ".") + "$", RegexOptions.IgnoreCase))
                return false;
            // Times are stored as strings and parsed on each check; a file passes when its time is
            // equal to or later than the bound.
            if (_selectByModifiedAfterDateTime.HasValue && System.DateTime.Parse(fileItem.modifytime) < _selectByModifiedAfterDateTime.Value)
                return false;
            if (_selectByCreateAfterDateTime.HasValue && System.DateTime.Parse(fileItem.creationtime) < _selectByCreateAfterDateTime.Value)
                return false;
            // The not-accessed filter runs the other way: only files last accessed strictly before
            // the bound pass.
            return !_selectByNotAccessedFrom.HasValue || System.DateTime.Parse(fileItem.accesstime) < _selectByNotAccessedFrom.Value;
        }

        public void Reset()
        {
            // The walk cannot be restarted; a new enumerator must be built instead.
            throw new System.NotSupportedException();
        }
    }


}
