/*
 * Replaces one known query shape in a LINQ expression tree with an in-memory result built from a
 * live agent file-system listing. Visit turns each node into text and matches it against a fixed
 * pattern. The pattern filters by resource id and entry name, pages with an optional Skip and a
 * Take, and joins entries to their metadata and metadata values. On a match, Visit resolves and
 * authorizes the agent resource and lists the directory through the agent, caching the listing per
 * path in a static dictionary; it then turns the requested page into flattened
 * FileSystemEntrySearchCriteria rows. Nodes that do not match go to the base visitor, so a
 * matching subtree anywhere in the tree is swapped out. A request without Skip starts a fresh
 * listing, while requests with Skip page over the cached one.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Linq;
using System.Linq.Expressions;
using System.Text.RegularExpressions;
using DataToBusinessSynthesizer;
using QueryManagerCacheAndNotification;
using BackupService.Data;
using GALROVEL.FileSystem.Index;
using FileEntryXml = GALROVEL.FileSystem.Index.file;

namespace BackupService.ExpressionFilterer
{
    /// <summary>
    /// Expression visitor whose only override is Visit; it holds the collaborators needed to look
    /// up, authorize and enumerate an agent resource, plus state parsed from the last matched
    /// expression.
    /// </summary>
    class AnotherFileSystemExpressionFilterer : ExpressionVisitor
    {
        /// <summary>
        /// Supplies the AgentResource query used to resolve the captured resource id.
        /// </summary>
        QueryManager _queryManager;
        /// <summary>
        /// Prepares the agent whose JobManagementUnit exposes the agent object that the file-system
        /// enumerator reads from.
        /// </summary>
        BackupService.AgentNamespace.AgentManager _agentManager;
        /// <summary>
        /// Decides whether the current user may materialize the resolved AgentResource; a refusal
        /// makes Visit throw.
        /// </summary>
        BackupService.Managers.AuthorizationManager _authorizationManager;
        /// <summary>
        /// Source of the user identity passed to the authorization check.
        /// </summary>
        ObjectContextAware _objectContextAware;

        /// <summary>
        /// Stores the four collaborators as given, with no null checks; a null one only fails once
        /// Visit uses it on a matching expression.
        /// </summary>
        public AnotherFileSystemExpressionFilterer(QueryManager queryManager, BackupService.AgentNamespace.AgentManager agentManager, BackupService.Managers.AuthorizationManager authorizationManager, ObjectContextAware objectContextAware)
        {
            _queryManager = queryManager;
            _agentManager = agentManager;
            _authorizationManager = authorizationManager;
            _objectContextAware = objectContextAware;
        }

        /// <summary>
        /// Anchored at both ends, so the whole printed expression must match; any change in its
        /// printed form, such as an added column or a different join order, stops the match and
        /// leaves the node to the base visitor. Named groups capture resourceid and path from the
        /// filter, an optional skip and a required take. Each MyDynamicType\d* accepts whatever
        /// numbered projection type name the expression prints, and the path group takes everything
        /// inside the quotes, slashes included.
        /// </summary>
        private static string _s = "^" +
            @"c.Where\(o => True\).AsQueryable\(\)." +
            @"Where\(Extent1 => \(\(Extent1.ResourceId == (?<resourceid>\d*)\) And " +
            @"\(Extent1.FileSystemEntryName == \""(?<path>(/|.)*)\""\)\)\)." +
            @"Select\(Filter1 => new " + @"MyDynamicType\d*\(" +
            @"FileSystemEntryId = Convert\(Filter1.FileSystemEntryId\), TapeId = Filter1.TapeId, ParentId = Filter1.ParentId, FileSystemEntryName = Filter1.FileSystemEntryName, " +
            @"IsDirectoryOrFile = Convert\(Filter1.IsDirectoryOrFile\), ResourceId = Filter1.ResourceId, " +
            @"Linage = Filter1.Linage, Size = Filter1.Size, Linage2 = Filter1.Linage2, BackupTime = Convert\(Filter1.BackupTime\), " +
            @"AccessTime = Convert\(Filter1.AccessTime\), ChangeTime = Convert\(Filter1.ChangeTime\), CreateTime = Convert\(Filter1.CreateTime\), C1 = Convert\(1\)\)\)." +
            @"OrderBy\(Project1 => Project1.FileSystemEntryId\)(.Skip\((?<skip>\d*)\))?.Take\((?<take>\d*)\)." +
            @"GroupJoin\(c.Where\(o => True\).Join\(c.Where\(o => True\), Extent2 => Extent2.FileSystemEntryMetaDataId, Extent3 => Extent3.FileSystemMetaDataId, " +
            @"\(Param_0, Param_1\) => new " + @"MyDynamicType\d*\(" +
            @"Extent2 = Param_0, Extent3 = Param_1\)\)." +
            @"GroupJoin\(c.Where\(o => True\), " +
            @"Join1 => Join1.Extent2.FileSystemEntry_MetaDataId, Extent4 => Extent4.FileSystemEntry_MetaDataId, " +
            @"\(p1, p2\) => new " + @"MyDynamicType\d*\(a1 = p1, a2 = p2.DefaultIfEmpty\(\)\)\)." +
            @"SelectMany\(Param_2 => Param_2.a2, \(Param_3, Param_4\) => new "+ @"MyDynamicType\d*\(Join1 = Param_3.a1, Extent4 = Param_4\)\), " +
            @"Limit1 => Limit1.FileSystemEntryId, Join2 => Convert\(Join2.Join1.Extent2.FileSystemEntryId\), " +
            @"\(p1, p2\) => new " + @"MyDynamicType\d*\(a1 = p1, a2 = p2.DefaultIfEmpty\(\)\)\)." +
            @"SelectMany\(Param_5 => Param_5.a2, " +
            @"\(Param_6, Param_7\) => new " + @"MyDynamicType\d*\(Limit1 = Param_6.a1, Join2 = Param_7\)\)." +
            @"Select\(Join3 => new " + @"MyDynamicType\d*" +
            @"\(FileSystemEntryId = Join3.Limit1.FileSystemEntryId, TapeId = Join3.Limit1.TapeId, ParentId = Join3.Limit1.ParentId, FileSystemEntryName = Join3.Limit1.FileSystemEntryName, " +
            @"IsDirectoryOrFile = Join3.Limit1.IsDirectoryOrFile, ResourceId = Join3.Limit1.ResourceId, " +
            @"Linage = Join3.Limit1.Linage, Size = Join3.Limit1.Size, " +
            @"Linage2 = Join3.Limit1.Linage2, BackupTime = Join3.Limit1.BackupTime, AccessTime = Join3.Limit1.AccessTime, ChangeTime = Join3.Limit1.ChangeTime, " +
            @"CreateTime = Join3.Limit1.CreateTime, C1 = Join3.Limit1.C1, " +
            @"FileSystemEntry_MetaDataId = Convert\(Join3.Join2.Join1.Extent2.FileSystemEntry_MetaDataId\), " +
            @"FileSystemEntryId1 = Convert\(Join3.Join2.Join1.Extent2.FileSystemEntryId\), " +
            @"FileSystemEntryMetaDataId = Convert\(Join3.Join2.Join1.Extent2.FileSystemEntryMetaDataId\), " +
            @"FileSystemMetaDataId = Convert\(Join3.Join2.Join1.Extent3.FileSystemMetaDataId\), " +
            @"MetaDataName = Join3.Join2.Join1.Extent3.MetaDataName, " +
            @"MetaDataType = Convert\(Join3.Join2.Join1.Extent3.MetaDataType\), " +
            @"MetadataGroup = Join3.Join2.Join1.Extent3.MetadataGroup, Min = Join3.Join2.Join1.Extent3.Min, Max = Join3.Join2.Join1.Extent3.Max, " +
            @"Regex = Join3.Join2.Join1.Extent3.Regex, List = Join3.Join2.Join1.Extent3.List, Default = Join3.Join2.Join1.Extent3.Default, " +
            @"FileSystemEntryMetadataValueId = Convert\(Join3.Join2.Extent4.FileSystemEntryMetadataValueId\), " +
            @"FileSystemEntry_MetaDataId1 = Convert\(Join3.Join2.Extent4.FileSystemEntry_MetaDataId\), MetaDataBinaryValue = Join3.Join2.Extent4.MetaDataBinaryValue, " +
            @"MetaDataIntValue = Join3.Join2.Extent4.MetaDataIntValue, MetaDataStringValue = Join3.Join2.Extent4.MetaDataStringValue, " +
            @"MetaDataDateTimeValue = Join3.Join2.Extent4.MetaDataDateTimeValue, MetaDataXmlValue = Join3.Join2.Extent4.MetaDataXmlValue, MetaDataNTextValue = Join3.Join2.Extent4.MetaDataNTextValue, " +
            @"C2 = IIF\(\(Convert\(Join3.Join2.Join1.Extent2.FileSystemEntry_MetaDataId\) == null\), null, " +
            @"IIF\(\(Convert\(Join3.Join2.Extent4.FileSystemEntryMetadataValueId\) == null\), null, Convert\(1\)\)\), " +
            @"C3 = IIF\(\(Convert\(Join3.Join2.Join1.Extent2.FileSystemEntry_MetaDataId\) == null\), null, Convert\(1\)\)\)\)." +
            @"OrderBy\(Project2 => Project2.FileSystemEntryId\).ThenBy\(Project2 => Project2.C3\).ThenBy\(Project2 => Project2.FileSystemEntry_MetaDataId\).ThenBy\(Project2 => Project2.FileSystemMetaDataId\).ThenBy\(Project2 => Project2.C2\)" +
            @".Select\(Sort1 => new " + @"MyDynamicType\d*" +
            @"\(FileSystemEntryId = Sort1.FileSystemEntryId, C1 = Sort1.C1, TapeId = Sort1.TapeId, ParentId = Sort1.ParentId, FileSystemEntryName = Sort1.FileSystemEntryName, " +
            @"IsDirectoryOrFile = Sort1.IsDirectoryOrFile, ResourceId = Sort1.ResourceId, " +
            @"Linage = Sort1.Linage, Size = Sort1.Size, Linage2 = Sort1.Linage2, BackupTime = Sort1.BackupTime, AccessTime = Sort1.AccessTime, ChangeTime = Sort1.ChangeTime, CreateTime = Sort1.CreateTime, " +
            @"C2 = Sort1.C3, FileSystemEntry_MetaDataId = Sort1.FileSystemEntry_MetaDataId, FileSystemEntryId1 = Sort1.FileSystemEntryId1, FileSystemEntryMetaDataId = Sort1.FileSystemEntryMetaDataId, " +
            @"FileSystemMetaDataId = Sort1.FileSystemMetaDataId, MetaDataName = Sort1.MetaDataName, MetaDataType = Sort1.MetaDataType, MetadataGroup = Sort1.MetadataGroup, Min = Sort1.Min, Max = Sort1.Max, Regex = Sort1.Regex, List = Sort1.List, Default = Sort1.Default, " +
            @"C3 = Sort1.C2, FileSystemEntryMetadataValueId = Sort1.FileSystemEntryMetadataValueId, FileSystemEntry_MetaDataId1 = Sort1.FileSystemEntry_MetaDataId1, MetaDataBinaryValue = Sort1.MetaDataBinaryValue, MetaDataIntValue = Sort1.MetaDataIntValue, " +
            @"MetaDataStringValue = Sort1.MetaDataStringValue, MetaDataDateTimeValue = Sort1.MetaDataDateTimeValue, MetaDataXmlValue = Sort1.MetaDataXmlValue, MetaDataNTextValue = Sort1.MetaDataNTextValue\)\)" +
            @"$";

        /// <summary>
        /// Compiled once and shared by all instances, because the same pattern is tested against
        /// the text of every visited node.
        /// </summary>
        private static Regex _regex = new Regex(_s, RegexOptions.Compiled);

        /// <summary>
        /// Cache of directory listings keyed by the captured path text, shared by every instance
        /// and thread; each value maps entry names to the enumerated objects in StrComparer order.
        /// All reads and writes happen under a lock on this object.
        /// </summary>
        private static Dictionary<string, SortedList<string, object>> Dictionary = new Dictionary<string, SortedList<string, object>>();
        /// <summary>
        /// Values parsed from the most recent match; each match overwrites them, and they are read
        /// within the same Visit call.
        /// </summary>
        int _resourceId;
        string _path;
        /// <summary>
        /// _skip is 0 when the expression has no Skip call; _take comes from the Take call the
        /// pattern requires.
        /// </summary>
        int _take, _skip;

        /// <summary>
        /// Returns a replacement node for a matching expression, or otherwise the base visitor's
        /// result. The replacement is a Queryable.OfType call over an in-memory sequence, and the
        /// children of a matched node are not visited.
        /// </summary>
        public override Expression Visit(Expression node)
        {
            // A null node yields null without being matched.
            if (node != null)
            {
                SortedList<string, object> entries = null;
                // ToString runs on every node the visitor reaches, including inner nodes when an
                // outer one fails to match, so a deep tree is turned into text at several levels.
                Match match = _regex.Match(node.ToString());
                if (match.Success)
                {
                    _path = match.Groups["path"].Value;
                    // The resourceid group allows zero digits: an empty capture makes int.Parse
                    // throw FormatException, and a number past int range throws OverflowException.
                    _resourceId = int.Parse(match.Groups["resourceid"].Value);
                    // Take is required by the pattern, but its digits may also be empty, and then
                    // parsing throws the same way.
                    _take = int.Parse(match.Groups["take"].Value);

                    // SingleOrDefault returns null when no resource has this id, and throws
                    // InvalidOperationException if more than one does.
                    AgentResource agentResource = _queryManager.GetIQueryable<AgentResource>().
                    SingleOrDefault(resource => resource.AgentResourceId == _resourceId);

                    // An unknown id throws instead of producing an empty result.
                    if (agentResource == null)
                    {
                        throw new Exception("There is no AgentResource with  AgentResourceId=" + _resourceId.ToString());
                    }
                    // Authorization is checked before the agent is contacted, so a denied user
                    // causes no enumeration and no cache change.
                    if (!_authorizationManager.canMaterialize(agentResource, "AgentResource", _objectContextAware.UserIdentityProvider.GetUserIdentity()))
                    {
                        throw new Exception("Access denied" + _resourceId.ToString());
                    }

                    string[] files;
                    // Prepares the agent for this single resource; the returned unit's agent is
                    // the source for the enumerator below.
                    BackupService.Managers.JobManagementUnit jmu =
                    _agentManager.AgentPrepration(agentResource.Agent.AgentName, new string[] { agentResource.AgentResourceName }, out files);

                    string fileName = _path;
                    // Trims the captured path to start at "AgentName/ResourceName", the form given
                    // to the enumerator. For example, "/backups/agentA/res1/docs" with agent
                    // agentA and resource res1 becomes "agentA/res1/docs". If that prefix is
                    // absent, IndexOf returns -1 and Substring throws ArgumentOutOfRangeException.
                    int i = fileName.IndexOf(agentResource.Agent.AgentName + "/" + agentResource.AgentResourceName);
                    fileName = fileName.Substring(i);

                    // One lock covers both the removal of a cache entry and its rebuild, so two
                    // concurrent requests for the same path cannot both build it and both Add it,
                    // which would throw on the duplicate key.
                    lock (Dictionary)
                    {
                        // An expression with Skip is a follow-up page and reuses the cached
                        // listing. One without Skip counts as a first page, so its cached listing
                        // is dropped and the directory is read again.
                        if (match.Groups["skip"].Success)
                        {
                            _skip = int.Parse(match.Groups["skip"].Value);
                        }
                        else
                        {
                            _skip = 0;
                            Dictionary.Remove(_path);
                        }

                        // Built only on a cache miss; the whole directory is enumerated at once,
                        // and the page is cut from it afterwards.
                        if (!Dictionary.TryGetValue(_path, out entries))
                        {
                            // StrComparer fixes the order that Skip and Take page over, so every
                            // page of one path sees the same ordering.
                            entries = new SortedList<string, object>(new StrComparer());
                            var itens = new GALROVEL.Utility.Collections.EnumeratorHost<object>(new BackupService.AgentNamespace.FileSystemEnumerator(jmu.agent, fileName));
                            // Items are dynamic because the enumerator yields object, and each
                            // must expose name. SortedList.Add throws ArgumentException if two
                            // names compare equal under StrComparer.
                            foreach (dynamic item in itens)
                            {
                                entries.Add(item.name, item);
                            }
                            // Stored under the untrimmed path, so the same directory reached
                            // through differently written paths gets separate cache entries.
                            Dictionary.Add(_path, entries);
                        }
                    }
                    // d is the running id counter for this page. The lambda below captures it and
                    // advances it during enumeration, so ids are assigned when the result is
                    // enumerated, not here. Example: with _skip 20 and a first entry carrying two
                    // xattrs, the entry gets 20, the first xattr's link, definition and value get
                    // 21, 22 and 23, the second's get 24, 25 and 26, and the next entry gets 27.
                    int d = _skip;

                    // _skip and _take are read when Skip and Take are called, so the page is fixed
                    // here; paging goes by position in the name-sorted listing.
                    var q = entries.Skip(_skip).Take(_take).Select(o =>
                    {
                        // Each page item becomes a detached FileSystemEntry; TapeId, ParentId,
                        // Linage and Linage2 are never set here and keep the values a new entry
                        // starts with.
                        FileSystemEntry fsEntry = new FileSystemEntry();
                        fsEntry.ResourceId = agentResource.AgentResourceId;
                        fsEntry.FileSystemEntryId = d++;

                        // Directory objects are handled first; every other value is cast to the
                        // file type, so any other item type throws InvalidCastException.
                        if (o.Value is GALROVEL.FileSystem.Index.directory)
                        {
                            directory index = (directory)o.Value;
                            fsEntry.FileSystemEntryName = index.name;
                            // Timestamps arrive as strings: DateTime.Parse throws on null or
                            // unparsable text, and ToLocalTime treats a value parsed without zone
                            // information as UTC before converting it to the server's local zone.
                            fsEntry.BackupTime = DateTime.Parse(index.backuptime).ToLocalTime();
                            fsEntry.AccessTime = DateTime.Parse(index.accesstime).ToLocalTime();
                            fsEntry.ChangeTime = DateTime.Parse(index.changetime).ToLocalTime();
                            fsEntry.CreateTime = DateTime.Parse(index.creationtime).ToLocalTime();
                            fsEntry.IsDirectoryOrFile = true;
                            if (index.extendedattributes != null)
                            {
                                // Each extended attribute becomes one metadata link, one metadata
                                // definition named by the key with MetaDataType 1, and one string
                                // value, using three ids from d in that order.
                                foreach (var extendedattributesXattr in index.extendedattributes.xattr)
                                {
                                    var key = extendedattributesXattr.key;
                                    // Only the first text node of the attribute value is kept; if
                                    // there is none, the stored string value is null.
                                    var value = extendedattributesXattr.value.Text.FirstOrDefault();



                                    var x = new FileSystemEntry_FileSystemEntryMetaData()
                                    {
                                        FileSystemEntry_MetaDataId = d++,
                                        FileSystemEntryId = fsEntry.FileSystemEntryId,
                                        FileSystemEntryMetaData = new FileSystemEntryMetaData()
                                        {
                                            MetaDataName = key,
                                            MetaDataType = 1,
                                            FileSystemMetaDataId = d++
                                        }
                                    };
                                    // Sets the link's foreign key to the id just given to its
                                    // metadata definition, so the two agree in the flattened row.
                                    x.FileSystemEntryMetaDataId = x.FileSystemEntryMetaData.FileSystemMetaDataId;

                                    x.FileSystemEntryMetadataValue.Add(
                                         new FileSystemEntryMetadataValue()
                                         {
                                             FileSystemEntryMetadataValueId = d++,
                                             FileSystemEntry_MetaDataId = x.FileSystemEntry_MetaDataId,
                                             MetaDataStringValue = value
                                         }
                                        );

                                    // Attaches the link to the entry; the SelectMany steps below
                                    // read this collection to emit one row per link.
                                    fsEntry.FileSystemEntry_FileSystemEntryMetaData.Add(x);



                                }
                            }



                        }
                        else
                        {
                            // File branch: handles timestamps and attributes the same way as the
                            // directory branch, then sets the name and adds Size.
                            FileEntryXml index = (FileEntryXml)o.Value;
                            fsEntry.BackupTime = DateTime.Parse(index.backuptime).ToLocalTime();
                            fsEntry.AccessTime = DateTime.Parse(index.accesstime).ToLocalTime();
                            fsEntry.ChangeTime = DateTime.Parse(index.changetime).ToLocalTime();
                            fsEntry.CreateTime = DateTime.Parse(index.creationtime).ToLocalTime();

                            if (index.extendedattributes != null)
                            {
                                foreach (var extendedattributesXattr in index.extendedattributes.xattr)
                                {
                                    var key = extendedattributesXattr.key;
                                    var value = extendedattributesXattr.value.Text.FirstOrDefault();

                                    var x = new FileSystemEntry_FileSystemEntryMetaData()
                                    {
                                        FileSystemEntry_MetaDataId = d++,
                                        FileSystemEntryId = fsEntry.FileSystemEntryId,
                                        FileSystemEntryMetaData = new FileSystemEntryMetaData()
                                        {
                                            MetaDataName = key,
                                            MetaDataType = 1,
                                            FileSystemMetaDataId = d++
                                        }
                                    };
                                    x.FileSystemEntryMetaDataId = x.FileSystemEntryMetaData.FileSystemMetaDataId;

                                    x.FileSystemEntryMetadataValue.Add(
                                         new FileSystemEntryMetadataValue()
                                         {
                                             FileSystemEntryMetadataValueId = d++,
                                             FileSystemEntry_MetaDataId = x.FileSystemEntry_MetaDataId,
                                             MetaDataStringValue = value
                                         }
                                        );

                                    fsEntry.FileSystemEntry_FileSystemEntryMetaData.Add(x);
                                }
                            }
                            fsEntry.FileSystemEntryName = index.name;
                            // Marks a file; the directory branch sets true instead.
                            fsEntry.IsDirectoryOrFile = false;
                            // long.Parse throws ArgumentNullException on a missing length and
                            // FormatException on non-numeric text; directories leave Size unset.
                            fsEntry.Size = long.Parse(index.length);
                        }
                        return fsEntry;
                    }).
                    SelectMany(o => o.FileSystemEntry_FileSystemEntryMetaData.DefaultIfEmpty(),
                    (entry, data) => new
                    {
                        FileSystemEntry = entry,
                        FileSystemEntryMetaData = data == null ? null : data.FileSystemEntryMetaData,
                        FileSystemEntry_FileSystemEntryMetaData = data
                    }).
                    SelectMany(o => o.FileSystemEntry_FileSystemEntryMetaData == null ?
                        new EntityCollection<FileSystemEntryMetadataValue>().DefaultIfEmpty() :
                        o.FileSystemEntry_FileSystemEntryMetaData.FileSystemEntryMetadataValue.DefaultIfEmpty(),
                    (o, value) => new
                    {
                        o.FileSystemEntry,
                        o.FileSystemEntryMetaData,
                        o.FileSystemEntry_FileSystemEntryMetaData,
                        FileSystemEntryMetadataValue = value
                    }).
                    Select(Sort1 =>
                    {
                        // Rows reaching here come from two SelectMany steps that flatten each
                        // entry into one row per link and value. DefaultIfEmpty yields a single
                        // null when an entry has no links or a link has no value, which gives the
                        // shape of a left outer join.
                        if (Sort1.FileSystemEntry_FileSystemEntryMetaData != null)
                        {
                            // Row for a link with a value: entry, definition and value columns are
                            // all filled, with SortOrder and ComparisonOperator fixed at 1.
                            if (Sort1.FileSystemEntryMetadataValue != null)
                            {
                                return new FileSystemEntrySearchCriteria()
                                {
                                    FileSystemEntryId = Sort1.FileSystemEntry.FileSystemEntryId,
                                    ScopeLevel = 1,
                                    TapeId = Sort1.FileSystemEntry.TapeId,
                                    ParentId = Sort1.FileSystemEntry.ParentId,
                                    FileSystemEntryName = Sort1.FileSystemEntry.FileSystemEntryName,
                                    IsDirectoryOrFile = Sort1.FileSystemEntry.IsDirectoryOrFile,
                                    ResourceId = Sort1.FileSystemEntry.ResourceId,
                                    Linage = Sort1.FileSystemEntry.Linage,
                                    Size = Sort1.FileSystemEntry.Size,
                                    Linage2 = Sort1.FileSystemEntry.Linage2,
                                    BackupTime = Sort1.FileSystemEntry.BackupTime,
                                    AccessTime = Sort1.FileSystemEntry.AccessTime,
                                    ChangeTime = Sort1.FileSystemEntry.ChangeTime,
                                    CreateTime = Sort1.FileSystemEntry.CreateTime,
                                    SortOrder = 1,
                                    FileSystemEntry_MetaDataId = Sort1.FileSystemEntry_FileSystemEntryMetaData.FileSystemEntry_MetaDataId,
                                    FileSystemEntryId1 = Sort1.FileSystemEntry_FileSystemEntryMetaData.FileSystemEntryId,
                                    FileSystemEntryMetaDataId = Sort1.FileSystemEntry_FileSystemEntryMetaData.FileSystemEntryMetaDataId,
                                    FileSystemMetaDataId = Sort1.FileSystemEntryMetaData.FileSystemMetaDataId,
                                    MetaDataName = Sort1.FileSystemEntryMetaData.MetaDataName,
                                    MetaDataType = Sort1.FileSystemEntryMetaData.MetaDataType,
                                    MetadataGroup = Sort1.FileSystemEntryMetaData.MetadataGroup,
                                    Min = Sort1.FileSystemEntryMetaData.Min,
                                    Max = Sort1.FileSystemEntryMetaData.Max,
                                    Regex = Sort1.FileSystemEntryMetaData.Regex,
                                    List = Sort1.FileSystemEntryMetaData.List,
                                    Default = Sort1.FileSystemEntryMetaData.Default,
                                    ComparisonOperator = 1,
                                    FileSystemEntryMetadataValueId = Sort1.FileSystemEntryMetadataValue.FileSystemEntryMetadataValueId,
                                    FileSystemEntry_MetaDataId1 = Sort1.FileSystemEntryMetadataValue.FileSystemEntry_MetaDataId,
                                    MetaDataBinaryValue = Sort1.FileSystemEntryMetadataValue.MetaDataBinaryValue,
                                    MetaDataIntValue = Sort1.FileSystemEntryMetadataValue.MetaDataIntValue,
                                    MetaDataStringValue = Sort1.FileSystemEntryMetadataValue.MetaDataStringValue,
                                    MetaDataDateTimeValue = Sort1.FileSystemEntryMetadataValue.MetaDataDateTimeValue,
                                    MetaDataXmlValue = Sort1.FileSystemEntryMetadataValue.MetaDataXmlValue,
                                    MetaDataNTextValue = Sort1.FileSystemEntryMetadataValue.MetaDataNTextValue
                                };
                            }
                            // Row for a link without a value: entry and definition columns are
                            // filled, while ComparisonOperator and all value columns are null.
                            return new FileSystemEntrySearchCriteria()
                            {
                                FileSystemEntryId = Sort1.FileSystemEntry.FileSystemEntryId,
                                ScopeLevel = 1,
                                TapeId = Sort1.FileSystemEntry.TapeId,
                                ParentId = Sort1.FileSystemEntry.ParentId,
                                FileSystemEntryName = Sort1.FileSystemEntry.FileSystemEntryName,
                                IsDirectoryOrFile = Sort1.FileSystemEntry.IsDirectoryOrFile,
                                ResourceId = Sort1.FileSystemEntry.ResourceId,
                                Linage = Sort1.FileSystemEntry.Linage,
                                Size = Sort1.FileSystemEntry.Size,
                                Linage2 = Sort1.FileSystemEntry.Linage2,
                                BackupTime = Sort1.FileSystemEntry.BackupTime,
                                AccessTime = Sort1.FileSystemEntry.AccessTime,
                                ChangeTime = Sort1.FileSystemEntry.ChangeTime,
                                CreateTime = Sort1.FileSystemEntry.CreateTime,
                                SortOrder = 1,
                                FileSystemEntry_MetaDataId = Sort1.FileSystemEntry_FileSystemEntryMetaData.FileSystemEntry_MetaDataId,
                                FileSystemEntryId1 = Sort1.FileSystemEntry_FileSystemEntryMetaData.FileSystemEntryId,
                                FileSystemEntryMetaDataId = Sort1.FileSystemEntry_FileSystemEntryMetaData.FileSystemEntryMetaDataId,
                                FileSystemMetaDataId = Sort1.FileSystemEntryMetaData.FileSystemMetaDataId,
                                MetaDataName = Sort1.FileSystemEntryMetaData.MetaDataName,
                                MetaDataType = Sort1.FileSystemEntryMetaData.MetaDataType,
                                MetadataGroup = Sort1.FileSystemEntryMetaData.MetadataGroup,
                                Min = Sort1.FileSystemEntryMetaData.Min,
                                Max = Sort1.FileSystemEntryMetaData.Max,
                                Regex = Sort1.FileSystemEntryMetaData.Regex,
                                List = Sort1.FileSystemEntryMetaData.List,
                                Default = Sort1.FileSystemEntryMetaData.Default,
                                ComparisonOperator = (int?)null,
                                FileSystemEntryMetadataValueId = (long?)null,
                                FileSystemEntry_MetaDataId1 = (long?)null,
                                MetaDataBinaryValue = (byte[])null,
                                MetaDataIntValue = (long?)null,
                                MetaDataStringValue = (string)null,
                                MetaDataDateTimeValue = (DateTime?)null,
                                MetaDataXmlValue = (string)null,
                                MetaDataNTextValue = (string)null
                            };
                        }
                        // Row for an entry with no extended attributes: only entry columns and
                        // ScopeLevel are set, and every metadata and value column, SortOrder
                        // included, is null.
                        return new FileSystemEntrySearchCriteria()
                        {
                            FileSystemEntryId = Sort1.FileSystemEntry.FileSystemEntryId,
                            ScopeLevel = 1,
                            TapeId = Sort1.FileSystemEntry.TapeId,
                            ParentId = Sort1.FileSystemEntry.ParentId,
                            FileSystemEntryName = Sort1.FileSystemEntry.FileSystemEntryName,
                            IsDirectoryOrFile = Sort1.FileSystemEntry.IsDirectoryOrFile,
                            ResourceId = Sort1.FileSystemEntry.ResourceId,
                            Linage = Sort1.FileSystemEntry.Linage,
                            Size = Sort1.FileSystemEntry.Size,
                            Linage2 = Sort1.FileSystemEntry.Linage2,
                            BackupTime = Sort1.FileSystemEntry.BackupTime,
                            AccessTime = Sort1.FileSystemEntry.AccessTime,
                            ChangeTime = Sort1.FileSystemEntry.ChangeTime,
                            CreateTime = Sort1.FileSystemEntry.CreateTime,
                            SortOrder = (int?)null,
                            FileSystemEntry_MetaDataId = (long?)null,
                            FileSystemEntryId1 = (long?)null,
                            FileSystemEntryMetaDataId = (long?)null,
                            FileSystemMetaDataId = (long?)null,
                            MetaDataName = (string)null,
                            MetaDataType = (int?)null,
                            MetadataGroup = (string)null,
                            Min = (string)null,
                            Max = (string)null,
                            Regex = (string)null,
                            List = (string)null,
                            Default = (string)null,
                            ComparisonOperator = (int?)null,
                            FileSystemEntryMetadataValueId = (long?)null,
                            FileSystemEntry_MetaDataId1 = (long?)null,
                            MetaDataBinaryValue = (byte[])null,
                            MetaDataIntValue = (long?)null,
                            MetaDataStringValue = (string)null,
                            MetaDataDateTimeValue = (DateTime?)null,
                            MetaDataXmlValue = (string)null,
                            MetaDataNTextValue = (string)null
                        };
                    }).AsQueryable();
                    // q.Expression refers to the in-memory sequence itself, so wrapping it in
                    // Queryable.OfType gives a node of element type FileSystemEntrySearchCriteria
                    // that stands in for the whole matched subtree. The outer query then reads
                    // these rows from memory.
                    var exp = Expression.Call(typeof(Queryable), "OfType", new Type[] { typeof(FileSystemEntrySearchCriteria) }, q.Expression);
                    return exp;
                }


                // No match: the base visitor rebuilds the node from its children and calls this
                // Visit on each one, so a matching query nested deeper is still replaced.
                return base.Visit(node);
            }
            return null;
        }
    }
}
