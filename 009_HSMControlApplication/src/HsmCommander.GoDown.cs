/*
 * Builds the next level of the form's drill-down browser. Given the object a user opened and the
 * tab it was opened in, GoDown picks a branch by the object's runtime type. It builds an
 * EnhancedObservable query over the matching child rows and wraps it with createBindableListView,
 * setting capability flags and a context menu for each view. Each view's path is the tab's current
 * path from its TabPageControlBackWardNavigationInfo plus "/" and the opened object's name, and
 * that name is also handed back through display. A failed job request or a Report row shows a
 * modal message window instead of a list, and the method yields null for them, for entries that
 * are not directories or files, and for unhandled types.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.ComponentModel;
using System.IO;
using BrinoDor;
using DevExpress.XtraEditors;
using GALROVEL.Utility.Collections;
using QueryManagerCacheAndNotification;
using GALROVEL.Utility;
using OrderByInfo = GALROVEL.Utility.Collections.DisplayInfo.OrderByInfo;
using System.Xml.Serialization;
using GALROVEL.FileSystem;
using System.Xml;
using System.Data.Entity.Core.Objects;

namespace HSMControlApplication
{
    /// <summary>
    /// پنجره نرم افزار دستگاه نواری
    /// </summary>
    public partial class HsmCommander : XtraForm, BrinoDor.DataServiceNotificatorInterface
    {
        /// <summary>
        /// Returns the list view for the children of tag, or null when tag opens a message window
        /// or has no child view, so callers must accept null. Where a view is built, display is set
        /// to the opened object's name; elsewhere it stays empty. The new view's path is the tab's
        /// path, "/", then display: a tab at "/Pools" opening a pool named "P1" gives "/Pools/P1".
        /// </summary>
        private ListContainer GoDown(object tag, TabPage tabPage, out string display)
        {
            // Stays null in every branch that builds nothing, such as a RunningJobRequest whose
            // Status is not 2, so the final return hands back null there.
            ListContainer listContainer = null;
            // Assigned before any branch runs, so the out parameter is set on every path,
            // including the early returns that leave it empty.
            display = "";
            // A direct cast, so a tab whose Tag holds another type throws here before any branch
            // runs. Each branch later passes the same Tag again, through an as-cast, to
            // createBindableListView.
            var backWardNavigationInfo = (TabPageControlBackWardNavigationInfo)tabPage.Tag;
            // Base path of the current level. Each branch appends "/" and display to it for the
            // new view, and two branches also use the joined string as a value in their query.
            string pathString = backWardNavigationInfo.GetPath();

            #region Agent Like
            #region Agent
            // Branches are tested in order by runtime type, and only the first match runs.
            if (tag is Agent)
            {
                #region Agent
                // Copied into a local so the query and the convertor lambda below capture a plain
                // long rather than the tag.
                long agentId = (tag as Agent).AgentId;
                display = (tag as Agent).AgentName;

                // Limits the rows to resources of this agent. The Where is composed onto the query
                // manager's IQueryable, so the filter is part of the query expression.
                IQueryable<AgentResource> source = StateLessQueryManager.Create(_objectContextProvider).GetIQueryable<AgentResource>().Where(o => o.AgentId == agentId);
                // Rows are keyed by AgentResourceId and show a single Name column, which is the
                // first sort column (Position 0).
                EnhancedObservable<AgentResource> data = new EnhancedObservable<AgentResource>(source, new PropertyInfo[] { typeof(AgentResource).GetProperty("AgentResourceId") },
                    new DisplayInfo[] { new DisplayInfo(50) { DataMember = "AgentResourceName", Type = typeof(string), DisplayColumnText = "Name", OrderByInfos = new OrderByInfo { AscOrDesc = true, Position = 0 } } },
                    false
                );
                // Lets an object into this list only if it is an AgentResource of the opened
                // agent. An AgentResource of another agent, or any other type, gives null.
                data.TypeConvertor = (o, s) =>
                {
                    var a = o as AgentResource;

                    if (a != null && a.AgentId == agentId)
                    {
                        return a;
                    }
                    else return null;
                };

                // Builds the view from the observable, the extended path, a control name made from
                // the tab's name plus "ListView", and the tab's navigation info.
                listContainer = createBindableListView(data, pathString + "/" + display, tabPage.Name + "ListView", tabPage.Tag as TabPageControlBackWardNavigationInfo);
                // An agent's resources can be added, deleted, edited, expanded and filtered, but
                // searching is off.
                listContainer.SupportAdding = true;
                listContainer.SupportDeleting = true;
                listContainer.SupportEditing = true;
                listContainer.SupportExpand = true;
                listContainer.SupportFiltering = true;
                listContainer.SupportSearching = false;
                listContainer.SupportUpGoing = true;
                listContainer.IsInSearch = false;
                // an agent's resources: raw copies of a tape resource, and refresh
                listContainer.ContextMenuStrip = copycontextMenuStrip1;
                // Seeds the count once, then binds the container's TotalCount to the observable's
                // TotalCount so later changes in the count reach the container.
                listContainer.TotalCount = data.TotalCount;
                listContainer.Bind("TotalCount", data, "TotalCount");
                #endregion
            }
            #endregion

            #region Tape
            else if (tag is Tape)
            {
                #region Tape
                // Captured as a local for the query below.
                long tapeId = (tag as Tape).TapeId;
                display = (tag as Tape).TapeName;

                // Only top-level entries of the tape: ParentId == null leaves out nested entries,
                // which are listed by opening their directory entry. The include paths load the
                // Tape and the metadata link rows with each entry without tracking; the hidden
                // Metadata and Value columns read through those paths.
                IQueryable<FileSystemEntry> source = StateLessQueryManager.Create(_objectContextProvider).GetIQueryable<FileSystemEntry>(MergeOption.NoTracking, new string[] { "Tape", "FileSystemEntry_FileSystemEntryMetaData", "FileSystemEntry_FileSystemEntryMetaData.FileSystemEntryMetaData", "FileSystemEntry_FileSystemEntryMetaData.FileSystemEntryMetadataValue" }).Where(o => o.TapeId == tapeId && o.ParentId == null);
                EnhancedObservable<FileSystemEntry> data;
                // TV and Radio tapes get an extra File Address column; otherwise both column sets
                // match. DisplayableSize is shown but is neither filterable nor orderable, while
                // the hidden raw Size column carries no such flags.
                if ((tag as Tape).TapeFormat == (int)BackupSolutionSharedLib.FormatEnum.TV || (tag as Tape).TapeFormat == (int)BackupSolutionSharedLib.FormatEnum.Radio)
                    data = new EnhancedObservable<FileSystemEntry>(source,
                        new PropertyInfo[] { typeof(FileSystemEntry).GetProperty("FileSystemEntryId") }, new DisplayInfo[] {
                    new DisplayInfo(20){DisplayColumnText="Name",DataMember="FileSystemEntryName",Type=typeof(string), OrderByInfos=new OrderByInfo{AscOrDesc=true,Position=0}},
                    new DisplayInfo(50){DisplayColumnText="File Address",DataMember="FileAddress",Type=typeof(string),Filterable=false,Orderable=false},
                    new DisplayInfo(8){DisplayColumnText="Size",DataMember="DisplayableSize",Type=typeof(long?),Filterable=false,Orderable=false},
                    new DisplayInfo(8){DisplayColumnText="Size",DataMember="Size",Visible=false,Type=typeof(long?)},
                    new DisplayInfo(10){DisplayColumnText="BackupTime",DataMember="BackupTime",Visible=true,Type=typeof(DateTime)},
                    new DisplayInfo(10){DisplayColumnText="AccessTime",DataMember="AccessTime",Visible=true,Type=typeof(DateTime)},
                    new DisplayInfo(10){DisplayColumnText="ChangeTime",DataMember="ChangeTime",Visible=true,Type=typeof(DateTime)},
                    new DisplayInfo(10){DisplayColumnText="CreateTime",DataMember="CreateTime",Visible=true,Type=typeof(DateTime)},
                    new DisplayInfo(20){DisplayColumnText="Metadata",Visible=false,DataMember="FileSystemEntry_FileSystemEntryMetaData.FileSystemEntryMetaData.MetaDataName",Type=typeof(string)},
                    new DisplayInfo(20){DisplayColumnText="Value",Visible=false,DataMember="FileSystemEntry_FileSystemEntryMetaData.FileSystemEntryMetadataValue.MetaDataStringValue",Type=typeof(string)}
                        },
            true
            );
                else
                    data = new EnhancedObservable<FileSystemEntry>(source,
                        new PropertyInfo[] { typeof(FileSystemEntry).GetProperty("FileSystemEntryId") }, new DisplayInfo[] {
                    new DisplayInfo(20){DisplayColumnText="Name",DataMember="FileSystemEntryName",Type=typeof(string), OrderByInfos=new OrderByInfo{AscOrDesc=true,Position=0}},
                    new DisplayInfo(8){DisplayColumnText="Size",DataMember="DisplayableSize",Type=typeof(long?),Filterable=false,Orderable=false},
                    new DisplayInfo(8){DisplayColumnText="Size",DataMember="Size",Visible=false,Type=typeof(long?)},
                    new DisplayInfo(10){DisplayColumnText="BackupTime",DataMember="BackupTime",Visible=true,Type=typeof(DateTime)},
                    new DisplayInfo(10){DisplayColumnText="AccessTime",DataMember="AccessTime",Visible=true,Type=typeof(DateTime)},
                    new DisplayInfo(10){DisplayColumnText="ChangeTime",DataMember="ChangeTime",Visible=true,Type=typeof(DateTime)},
                    new DisplayInfo(10){DisplayColumnText="CreateTime",DataMember="CreateTime",Visible=true,Type=typeof(DateTime)},
                    new DisplayInfo(20){DisplayColumnText="Metadata",Visible=false,DataMember="FileSystemEntry_FileSystemEntryMetaData.FileSystemEntryMetaData.MetaDataName",Type=typeof(string)},
                    new DisplayInfo(20){DisplayColumnText="Value",Visible=false,DataMember="FileSystemEntry_FileSystemEntryMetaData.FileSystemEntryMetadataValue.MetaDataStringValue",Type=typeof(string)}
                        },
            true
            );
                // Accepts any FileSystemEntry as it is, without checking its tape, and nothing
                // else.
                data.TypeConvertor = (o, s) =>
                {
                    if (o is FileSystemEntry)
                    {
                        return o;
                    }
                    return null;
                };
                // Entries of a tape can be added, deleted, filtered and searched but not edited.
                // Directory entries below reuse the same menu strip and flags.
                listContainer = createBindableListView(data, pathString + "/" + display, tabPage.Name + "ListView", tabPage.Tag as TabPageControlBackWardNavigationInfo);
                listContainer.SupportAdding = true;
                listContainer.SupportDeleting = true;
                listContainer.SupportEditing = false;
                listContainer.SupportExpand = true;
                listContainer.SupportFiltering = true;
                listContainer.SupportSearching = true;
                listContainer.SupportUpGoing = true;
                listContainer.IsInSearch = false;
                listContainer.ContextMenuStrip = metadatecontextMenuStrip1;
                listContainer.Cursor = Cursors.Hand;
                // Same one-time seed and binding of the total count as in every view here.
                listContainer.TotalCount = data.TotalCount;
                listContainer.Bind("TotalCount", data, "TotalCount");
                #endregion
            }
            #endregion

            #region FileSystemEntry
            else if (tag is FileSystemEntry)
            {
                #region FileSystemEntry
                // Only directory or file entries open a further level. Any other entry returns
                // null with display still empty.
                if ((tag as FileSystemEntry).IsDirectoryOrFile)
                {
                    // A tape entry has a TapeId and no ResourceId, and a resource entry is the
                    // reverse. An entry with both set, or neither, reaches the throw below.
                    if ((tag as FileSystemEntry).TapeId != null && (tag as FileSystemEntry).ResourceId == null)
                    {
                        // The entry's own id becomes the ParentId its children are matched on.
                        long id = (tag as FileSystemEntry).FileSystemEntryId;
                        display = (tag as FileSystemEntry).FileSystemEntryName;
                        // Children of this entry by ParentId, with the same includes and columns
                        // as a non-TV/Radio tape's root listing, so going deeper keeps one layout.
                        EnhancedObservable<FileSystemEntry> data = new EnhancedObservable<FileSystemEntry>(StateLessQueryManager.Create(_objectContextProvider).GetIQueryable<FileSystemEntry>(MergeOption.NoTracking, new string[] { "Tape", "FileSystemEntry_FileSystemEntryMetaData", "FileSystemEntry_FileSystemEntryMetaData.FileSystemEntryMetaData", "FileSystemEntry_FileSystemEntryMetaData.FileSystemEntryMetadataValue" }).Where(o => o.ParentId == id),
                            new PropertyInfo[] { typeof(FileSystemEntry).GetProperty("FileSystemEntryId") },
                            new DisplayInfo[] {
                    new DisplayInfo(20){DisplayColumnText="Name",DataMember="FileSystemEntryName",Type=typeof(string), OrderByInfos=new OrderByInfo{AscOrDesc=true,Position=0}},
                    new DisplayInfo(8){DisplayColumnText="Size",DataMember="DisplayableSize",Type=typeof(long?),Filterable=false,Orderable=false},
                    new DisplayInfo(8){DisplayColumnText="Size",DataMember="Size",Visible=false,Type=typeof(long?)},
                    new DisplayInfo(10){DisplayColumnText="BackupTime",DataMember="BackupTime",Visible=true,Type=typeof(DateTime)},
                    new DisplayInfo(10){DisplayColumnText="AccessTime",DataMember="AccessTime",Visible=true,Type=typeof(DateTime)},
                    new DisplayInfo(10){DisplayColumnText="ChangeTime",DataMember="ChangeTime",Visible=true,Type=typeof(DateTime)},
                    new DisplayInfo(10){DisplayColumnText="CreateTime",DataMember="CreateTime",Visible=true,Type=typeof(DateTime)},
                    new DisplayInfo(20){DisplayColumnText="Metadata",Visible=false,DataMember="FileSystemEntry_FileSystemEntryMetaData.FileSystemEntryMetaData.MetaDataName",Type=typeof(string)},
                    new DisplayInfo(20){DisplayColumnText="Value",Visible=false,DataMember="FileSystemEntry_FileSystemEntryMetaData.FileSystemEntryMetadataValue.MetaDataStringValue",Type=typeof(string)}
                        },
                true
                );
                        // Same convertor as the tape root view: any FileSystemEntry is accepted
                        // unchanged.
                        data.TypeConvertor = (o, s) =>
                        {
                            if (o is FileSystemEntry)
                            {
                                return o;
                            }
                            return null;
                        };
                        // Flags and menu match the tape root view, so a directory behaves like the
                        // level it came from.
                        listContainer = createBindableListView(data, pathString + "/" + display, tabPage.Name + "ListView", tabPage.Tag as TabPageControlBackWardNavigationInfo);
                        listContainer.SupportAdding = true;
                        listContainer.SupportDeleting = true;
                        listContainer.SupportEditing = false;
                        listContainer.SupportExpand = true;
                        listContainer.SupportFiltering = true;
                        listContainer.SupportSearching = true;
                        listContainer.SupportUpGoing = true;
                        listContainer.IsInSearch = false;
                        listContainer.ContextMenuStrip = metadatecontextMenuStrip1;
                        listContainer.Cursor = Cursors.Hand;
                        listContainer.TotalCount = data.TotalCount;
                        listContainer.Bind("TotalCount", data, "TotalCount");
                    }
                    else if ((tag as FileSystemEntry).TapeId == null && (tag as FileSystemEntry).ResourceId != null)
                    {
                        // Kept nullable, as ResourceId is, and compared against each entry's
                        // ResourceId in the query.
                        System.Nullable<long> id = (tag as FileSystemEntry).ResourceId;
                        display = (tag as FileSystemEntry).FileSystemEntryName;

                        // Full path of the entry. The query matches rows whose FileSystemEntryName
                        // equals this whole string, so it is built before the query captures it.
                        // For example, a base path "/Agent/Res" and an entry named "dir" look up
                        // the name "/Agent/Res/dir".
                        string h = pathString + "/" + display;

                        // The includes omit Tape, matching entries that have no TapeId. No column
                        // carries a sort order, and the name column is neither filterable nor
                        // orderable.
                        EnhancedObservable<FileSystemEntry> data = new EnhancedObservable<FileSystemEntry>(StateLessQueryManager.Create(_objectContextProvider).GetIQueryable<FileSystemEntry>(MergeOption.NoTracking, new string[] { "FileSystemEntry_FileSystemEntryMetaData", "FileSystemEntry_FileSystemEntryMetaData.FileSystemEntryMetaData", "FileSystemEntry_FileSystemEntryMetaData.FileSystemEntryMetadataValue" }).Where(o => o.ResourceId == id && o.FileSystemEntryName == h),
                           new PropertyInfo[] { typeof(FileSystemEntry).GetProperty("FileSystemEntryId") },
                           new DisplayInfo[] {
                    new DisplayInfo(20){DataMember="FileSystemEntryName", Type=typeof(string), DisplayColumnText="Name",Filterable=false,Orderable=false},
                    new DisplayInfo(8){DisplayColumnText="Size",DataMember="DisplayableSize",Type=typeof(long?),Filterable=false,Orderable=false},
                    new DisplayInfo(10){DisplayColumnText="BackupTime",DataMember="BackupTime",Visible=true,Type=typeof(DateTime)},
                    new DisplayInfo(10){DisplayColumnText="AccessTime",DataMember="AccessTime",Visible=true,Type=typeof(DateTime)},
                    new DisplayInfo(10){DisplayColumnText="ChangeTime",DataMember="ChangeTime",Visible=true,Type=typeof(DateTime)},
                    new DisplayInfo(10){DisplayColumnText="CreateTime",DataMember="CreateTime",Visible=true,Type=typeof(DateTime)}
                        },
                true
                );
                        // Only going back up is enabled in this view, and it uses the refresh menu
                        // strip.
                        listContainer = createBindableListView(data, pathString + "/" + display, tabPage.Name + "ListView", tabPage.Tag as TabPageControlBackWardNavigationInfo);
                        listContainer.SupportAdding = false;
                        listContainer.SupportDeleting = false;
                        listContainer.SupportEditing = false;
                        listContainer.SupportExpand = false;
                        listContainer.SupportFiltering = false;
                        listContainer.SupportSearching = false;
                        listContainer.SupportUpGoing = true;
                        listContainer.IsInSearch = false;
                        listContainer.ContextMenuStrip = refreshcontextMenuStrip1;
                        listContainer.Cursor = Cursors.Hand;
                        listContainer.TotalCount = data.TotalCount;
                        listContainer.Bind("TotalCount", data, "TotalCount");
                    }
                    else
                    {
                        // Reached for an entry whose TapeId and ResourceId are both set or both
                        // null. The exception carries no message.
                        throw new Exception();
                    }
                }
                else return null;
                #endregion
            }
            #endregion

            #region AgentResource
            else if (tag is AgentResource)
            {
                #region AgentResource
                // The id is captured before the type test, because both sub-branches query by it.
                long agentResourceId = (tag as AgentResource).AgentResourceId;
                // A tape device lists the tapes it can take. Any other resource type lists its
                // file entries matched by full path.
                if ((tag as AgentResource).ResourceType == (int)ResourceType.TAPEDEVICE)
                {
                    #region GRD
                    display = (tag as AgentResource).AgentResourceName;
                    // Reads the device's SupportingFormats metadata and parses each value as an
                    // int. Single throws unless exactly one resource has this id, and int.Parse
                    // throws on a non-numeric value. A device with no such metadata gives an empty
                    // array. The metadata rows come from the included AgentResourceMetaData after
                    // the resource is fetched.
                    int[] supportingFormats = StateLessQueryManager.Create(_objectContextProvider).GetIQueryable<AgentResource>(new string[] { "AgentResourceMetaData" }).Single(o => o.AgentResourceId == agentResourceId).AgentResourceMetaData.Where(o => o.MetadataName == "SupportingFormats").Select(o => int.Parse(o.MetadataValue)).ToArray();
                    // Tapes whose TapeFormat is in that array, tested with Contains inside the
                    // query. An empty array matches no tapes; formats {1, 3} would list only tapes
                    // of format 1 or 3.
                    IQueryable<Tape> tapeSource = StateLessQueryManager.Create(_objectContextProvider).GetIQueryable<Tape>().Where(o => supportingFormats.Contains(o.TapeFormat));
                    // Keyed by TapeId. Raw TapeRemaining and TapeCapacity are hidden next to their
                    // displayable text columns, which are neither filterable nor orderable, and
                    // the name is the first sort column.
                    EnhancedObservable<Tape> data = new EnhancedObservable<Tape>(tapeSource,
                        new PropertyInfo[] { typeof(Tape).GetProperty("TapeId") },
                        new DisplayInfo[]{
                         new DisplayInfo(6){DataMember="TapeName",OrderByInfos=new OrderByInfo{AscOrDesc=true,Position=0},Type=typeof(string),DisplayColumnText="Name"},
                        new DisplayInfo(5){DataMember="DisplayableTapeCapacity",Type=typeof(string),DisplayColumnText="size",Filterable=false,Orderable=false},
                        new DisplayInfo(5){DataMember="DisplayableTapeRemaining",Type=typeof(string),DisplayColumnText="remaining",Filterable=false,Orderable=false},
                        new DisplayInfo(5){DataMember="TapeCurrentPlace",Type=typeof(string),DisplayColumnText="Current place"},
                        new DisplayInfo(5){DataMember="DisplayableTapeFormat",Type=typeof(string),DisplayColumnText="format",Filterable=false,Orderable=false},
                        new DisplayInfo(8){DataMember="TapeRemaining",Type=typeof(long),DisplayColumnText="Remaining Size",Visible=false},
                        new DisplayInfo(10){DataMember="TapeCapacity",Type=typeof(long),DisplayColumnText="Capacity",Visible=false},
                        new DisplayInfo(20){DataMember="Description",Type=typeof(string),DisplayColumnText="Description"},
                        new DisplayInfo(5){DataMember="Retired",Type=typeof(bool),DisplayColumnText="Retired"},
                        new DisplayInfo(5){DataMember="Compressed",Type=typeof(bool),DisplayColumnText="Compressed"},
                        new DisplayInfo(10){DataMember="Info",Type=typeof(string),DisplayColumnText="Info",Visible=false},
                        new DisplayInfo(10){DataMember="TapeBarcode",Type=typeof(string),DisplayColumnText="barcode"}
                },
                true
                );
                    // Accepts any Tape unchanged, without re-checking the format filter.
                    data.TypeConvertor = (o, s) =>
                    {
                        var v = o as Tape;
                        if (v != null)
                        {
                            return v;
                        }
                        return null;
                    };

                    #region assign to listContainer variable
                    // Tapes here can be expanded, filtered and searched, but not added, deleted or
                    // edited.
                    listContainer = createBindableListView(data, pathString + "/" + display, tabPage.Name + "ListView", tabPage.Tag as TabPageControlBackWardNavigationInfo);
                    listContainer.SupportAdding = false;
                    listContainer.SupportDeleting = false;
                    listContainer.SupportEditing = false;
                    listContainer.SupportExpand = true;
                    listContainer.SupportFiltering = true;
                    listContainer.SupportSearching = true;
                    listContainer.SupportUpGoing = true;
                    // Single selection keeps the SingleOrDefault in the menu handler below from
                    // seeing more than one selected item, which would make it throw.
                    listContainer.MultiSelect = false;
                    listContainer.IsInSearch = false;

                    // Relabels the format menu each time it opens, based on the one selected tape.
                    // A handler is added to this form-level strip on each pass through this
                    // branch, and each one reads the listContainer of its own call.
                    FormatcontextMenuStrip1.Opening += new CancelEventHandler((sender, args) =>
                    {
                        object selected;
                        // SingleOrDefault yields null when nothing is selected, and the menu is
                        // then left as it was.
                        if ((selected = listContainer.SelectedItems.OfType<object>().SingleOrDefault()) != null)
                        {
                            Tape tape;

                            // A selected item that is not a Tape also leaves the menu untouched.
                            if ((tape = selected as Tape) != null)
                            {
                                // A Windows-format tape relabels the first item Init and returns
                                // at once, so item 4's visibility is not touched for it.
                                if (tape.TapeFormat == (int)BackupSolutionSharedLib.FormatEnum.Windows)
                                {
                                    FormatcontextMenuStrip1.Items[0].Text = @"Init";
                                    return;
                                }
                                else if (tape.TapeFormat == (int)BackupSolutionSharedLib.FormatEnum.TV || tape.TapeFormat == (int)BackupSolutionSharedLib.FormatEnum.Radio)
                                {
                                    // TV and Radio tapes relabel it Start Migration, and every
                                    // other format gets Format.
                                    FormatcontextMenuStrip1.Items[0].Text = "Start Migration";
                                }
                                else
                                {
                                    FormatcontextMenuStrip1.Items[0].Text = "Format";
                                }

                                // Makes the fifth item visible for every non-Windows tape. Nothing
                                // in this handler hides it again.
                                FormatcontextMenuStrip1.Items[4].Visible = true;
                            }
                        }
                    });

                    listContainer.ContextMenuStrip = FormatcontextMenuStrip1;
                    listContainer.Cursor = Cursors.Hand;
                    // Seed and bind the total count as in the other views.
                    listContainer.TotalCount = data.TotalCount;
                    listContainer.Bind("TotalCount", data, "TotalCount");
                    #endregion

                    #endregion
                }
                else
                {
                    #region AgentResource in EJB mode
                    // A non-tape resource lists the file entries whose ResourceId is this resource
                    // and whose name equals the resource's full path.
                    display = (tag as AgentResource).AgentResourceName;
                    // As in the resource-entry branch above, the joined path is the name value the
                    // query matches.
                    string h = pathString + "/" + display;

                    // Only a name column and a displayable size column, neither filterable nor
                    // orderable, and no sort order is set.
                    EnhancedObservable<FileSystemEntry> data = new EnhancedObservable<FileSystemEntry>(StateLessQueryManager.Create(_objectContextProvider).GetIQueryable<FileSystemEntry>(MergeOption.NoTracking, new string[] { "FileSystemEntry_FileSystemEntryMetaData", "FileSystemEntry_FileSystemEntryMetaData.FileSystemEntryMetaData", "FileSystemEntry_FileSystemEntryMetaData.FileSystemEntryMetadataValue" }).Where(o => o.ResourceId == agentResourceId && o.FileSystemEntryName == h),
                       new PropertyInfo[] { typeof(FileSystemEntry).GetProperty("FileSystemEntryId") },
                       new DisplayInfo[] {
                        new DisplayInfo(20){DataMember="FileSystemEntryName",Type=typeof(string),DisplayColumnText="Name", Orderable=false, Filterable=false},
                        new DisplayInfo(8){DisplayColumnText="Size",DataMember="DisplayableSize",Type=typeof(long?),Filterable=false,Orderable=false}
                    },
                true
            );

                    // Unlike the resource-entry view, this one sets SupportExpand to true, with
                    // filtering and searching off and the refresh menu strip.
                    listContainer = createBindableListView(data, pathString + "/" + display, tabPage.Name + "ListView", tabPage.Tag as TabPageControlBackWardNavigationInfo);
                    listContainer.SupportAdding = false;
                    listContainer.SupportDeleting = false;
                    listContainer.SupportEditing = false;
                    listContainer.SupportExpand = true;
                    listContainer.SupportFiltering = false;
                    listContainer.SupportSearching = false;
                    listContainer.SupportUpGoing = true;
                    listContainer.IsInSearch = false;
                    listContainer.ContextMenuStrip = refreshcontextMenuStrip1;
                    listContainer.Cursor = Cursors.Hand;
                    listContainer.TotalCount = data.TotalCount;
                    listContainer.Bind("TotalCount", data, "TotalCount");
                    #endregion
                }
                #endregion
            }
            #endregion

            #region AgentPool
            else if (tag is AgentPool)
            {
                #region AgentPool
                // Captured for both the query and the convertor.
                long agentPoolId = (tag as AgentPool).AgentPoolId;
                display = (tag as AgentPool).AgentPoolName;

                // Agents that have at least one Agent_AgentPool link to this pool. The Any stays
                // inside the query expression.
                IQueryable<Agent> source = StateLessQueryManager.Create(_objectContextProvider).GetIQueryable<Agent>().Where(o => o.Agent_AgentPool.Any(p => p.AgentPoolId == agentPoolId));
                EnhancedObservable<Agent> data = new EnhancedObservable<Agent>(source,
                        new PropertyInfo[] { typeof(Agent).GetProperty("AgentId") },
                        new DisplayInfo[] { new DisplayInfo(10) { DataMember = "AgentName", OrderByInfos = new OrderByInfo { AscOrDesc = true, Position = 0 }, Type = typeof(string), DisplayColumnText = "Name" } },
                        false
                    );
                // A pool link of this pool is turned into its Agent by loading the agent by id,
                // which gives null if no such agent exists. Links to other pools give null, and a
                // plain Agent is accepted without any pool check.
                data.TypeConvertor = (o, s) =>
                {
                    var poolAgent = o as Agent_AgentPool;
                    if (poolAgent != null)
                    {
                        if (poolAgent.AgentPoolId == agentPoolId)
                        {
                            // Runs a separate query for each link converted.
                            return StateLessQueryManager.Create(_objectContextProvider).GetIQueryable<Agent>().SingleOrDefault(p => p.AgentId == poolAgent.AgentId);
                        }

                    }
                    else if (o is Agent)
                    {
                        return o as Agent;
                    }
                    return null;
                };
                // Pool members can be deleted, expanded and filtered, but not added, edited or
                // searched here.
                listContainer = createBindableListView(data, pathString + "/" + display, tabPage.Name + "ListView", tabPage.Tag as TabPageControlBackWardNavigationInfo);
                listContainer.SupportAdding = false;
                listContainer.SupportDeleting = true;
                listContainer.SupportEditing = false;
                listContainer.SupportExpand = true;
                listContainer.SupportFiltering = true;
                listContainer.SupportSearching = false;
                listContainer.SupportUpGoing = true;
                listContainer.IsInSearch = false;
                listContainer.ContextMenuStrip = refreshcontextMenuStrip1;
                listContainer.TotalCount = data.TotalCount;
                listContainer.Bind("TotalCount", data, "TotalCount");
                #endregion
            }
            #endregion

            #region TapePool
            else if (tag is TapePool)
            {
                #region TapePool
                // Captured for both the query and the convertor.
                long tapePoolId = (tag as TapePool).TapePoolId;
                display = (tag as TapePool).TapePoolName;

                // Tapes linked to this pool through Tape_TapePool, sorted first by name, with
                // every column visible.
                EnhancedObservable<Tape> data = new EnhancedObservable<Tape>(StateLessQueryManager.Create(_objectContextProvider).GetIQueryable<Tape>().Where(o => o.Tape_TapePool.Any(p => p.TapePoolId == tapePoolId)), new PropertyInfo[] { typeof(Tape).GetProperty("TapeId") },
                        new DisplayInfo[]{
                         new DisplayInfo(6){DataMember="TapeName",Type=typeof(string),DisplayColumnText="Name", OrderByInfos=new OrderByInfo{AscOrDesc=true,Position=0}},
                        new DisplayInfo(5){DataMember="DisplayableTapeCapacity",Type=typeof(string),DisplayColumnText="size",Filterable=false,Orderable=false},
                        new DisplayInfo(5){DataMember="DisplayableTapeRemaining",Type=typeof(string),DisplayColumnText="remaining",Filterable=false,Orderable=false},
                        new DisplayInfo(5){DataMember="TapeCurrentPlace",Type=typeof(string),DisplayColumnText="Current place"},
                        new DisplayInfo(5){DataMember="DisplayableTapeFormat",Type=typeof(string),DisplayColumnText="format",Filterable=false,Orderable=false},
                        new DisplayInfo(5){DataMember="Retired",Type=typeof(bool),DisplayColumnText="Retired"},
                        new DisplayInfo(5){DataMember="Compressed",Type=typeof(bool),DisplayColumnText="Compressed"},
                        new DisplayInfo(10){DataMember="Info",Type=typeof(string),DisplayColumnText="Info"},
                        new DisplayInfo(10){DataMember="TapeBarcode",Type=typeof(string),DisplayColumnText="barcode"},
                        new DisplayInfo(10){DataMember="Description",Type=typeof(string),DisplayColumnText="Description"}
                },
            false
            );
                // Mirrors the agent-pool convertor: a link of this pool is resolved to its Tape by
                // id, a plain Tape passes unchanged, and anything else gives null.
                data.TypeConvertor = (o, s) =>
                {
                    var tapePool = o as Tape_TapePool;
                    if (tapePool != null)
                    {
                        if (tapePool.TapePoolId == tapePoolId)
                        {
                            // SingleOrDefault gives null when the linked tape id has no row.
                            return StateLessQueryManager.Create(_objectContextProvider).GetIQueryable<Tape>().SingleOrDefault(p => p.TapeId == tapePool.TapeId);
                        }

                    }
                    else if (o is Tape)
                    {
                        return o as Tape;
                    }
                    return null;
                };
                // Pool tapes can be deleted, expanded, filtered and searched, but not added or
                // edited.
                listContainer = createBindableListView(data, pathString + "/" + display, tabPage.Name + "ListView", tabPage.Tag as TabPageControlBackWardNavigationInfo);
                listContainer.SupportAdding = false;
                listContainer.SupportDeleting = true;
                listContainer.SupportEditing = false;
                listContainer.SupportExpand = true;
                listContainer.SupportFiltering = true;
                listContainer.SupportSearching = true;
                listContainer.SupportUpGoing = true;
                listContainer.IsInSearch = false;
                listContainer.ContextMenuStrip = refreshcontextMenuStrip1;
                listContainer.TotalCount = data.TotalCount;
                listContainer.Bind("TotalCount", data, "TotalCount");
                #endregion
            }
            #endregion
            #endregion

            #region Report
            #region RunningJobRequest
            else if (tag is RunningJobRequest)
            {
                #region RunningJobRequest
                // Only Status 2 is handled. Any other status leaves listContainer null, so the
                // method returns null without opening anything.
                if ((tag as RunningJobRequest).Status == 2)
                {
                    #region FailedJobRequest
                    long fileSystemJobId = (tag as RunningJobRequest).FileSystemJobId;
                    // Takes this job's failed request with the highest FailedJobRequestId. First
                    // throws if the job has none.
                    FailedJobRequest failJobRequest = StateLessQueryManager.Create(_objectContextProvider).GetIQueryable<FailedJobRequest>().Where(o => o.FileSystemJobId == fileSystemJobId).OrderByDescending(o => o.FailedJobRequestId).First();
                    #region XMLDECODER
                    // The failing reason may hold a serialized CopyDetail. If it does, the
                    // detailed window is shown instead of the plain one.
                    try
                    {
                        var decoder = new XmlSerializer(typeof(CopyDetail));
                        var xmlReader = new XmlTextReader(new StringReader((failJobRequest.FailingReason)));
                        // DTD processing is prohibited and no resolver is set, so reading the
                        // reason neither processes DTDs nor fetches external resources.
                        xmlReader.DtdProcessing = DtdProcessing.Prohibit;
                        xmlReader.XmlResolver = null;
                        // CanDeserialize checks whether the reader is on an element CopyDetail can
                        // be read from, and the same reader is then deserialized.
                        if (decoder.CanDeserialize(xmlReader))

                        {
                            // Shown modally. The cast of tabPage.Parent throws if the tab is not
                            // inside a TabControl; that exception is caught below and the plain
                            // window is shown instead.
                            new AdvancedMessageForm((CopyDetail)decoder.Deserialize(xmlReader), imageList1, this, _objectContextProvider, (TabControl)tabPage.Parent)
                            { StartPosition = FormStartPosition.CenterParent }.ShowDialog();

                            return null;
                        }
                    }
                    catch (Exception)
                    {
                    }
                    #endregion
                    // Reached when the text is not a CopyDetail or reading it threw. A null reason
                    // is one such case, because StringReader throws on it. The raw reason text is
                    // shown.
                    MessageForm message = new MessageForm();
                    message.SetMessage(failJobRequest.FailingReason);
                    message.StartPosition = FormStartPosition.CenterParent;
                    message.ShowDialog();
                    return null;
                    #endregion
                }
                #endregion
            }
            #endregion

            #region FileSystemJob
            else if (tag is FileSystemJob)
            {
                #region FileSystemJob
                // Captured for both projections and the convertor.
                long fileSystemJobId = (tag as FileSystemJob).FileSystemJobId;
                display = (tag as FileSystemJob).FileSystemJobName;
                // Both report queries below come from this one query manager and are then
                // combined.
                QueryManagerCacheAndNotification.StateLessQueryManager qm = StateLessQueryManager.Create(_objectContextProvider);

                // Failed requests become Report rows with ColorId 2, their failure time as EndTime
                // and their own Progress.
                var failedJobRequestQuery = qm.GetIQueryable<FailedJobRequest>().Where(o => o.FileSystemJobId == fileSystemJobId).
                  Select(o => new Report
                  {
                      Id = o.FailedJobRequestId,
                      FileSystemJobId = o.FileSystemJobId,
                      ImageKey = "FailedJobRequest",
                      ColorId = 2,
                      Message = o.FailingReason,
                      ScheduledIn = o.ScheduledIn,
                      ScheduledOut = o.ScheduledOut,
                      StartTime = o.StartTime,
                      EndTime = o.FailTime,
                      Progress = o.Progress
                  });

                // Successful requests become Report rows with ColorId 1 and Progress fixed at 100.
                // An empty or null Result shows as "Success".
                var successJobRequest = qm.GetIQueryable<SuccessFulJobRequest>().Where(o => o.FileSystemJobId == fileSystemJobId)
                    .Select(o => new Report
                    {
                        Id = o.SuccessfulJobRequestId,
                        FileSystemJobId = o.FileSystemJobId,
                        ImageKey = "SuccessFulJobRequest",
                        ColorId = 1,
                        Message = o.Result == "" || o.Result == null ? "Success" : o.Result,
                        ScheduledIn = o.ScheduledIn,
                        ScheduledOut = o.ScheduledOut,
                        StartTime = o.StartTime,
                        EndTime = o.EndTime,
                        Progress = 100
                    });

                // Union is a set union, so identical rows collapse into one. Failed and successful
                // rows always differ in ColorId and ImageKey, so no row from one table merges with
                // a row from the other.
                EnhancedObservable<Report> data = new EnhancedObservable<Report>(

                    failedJobRequestQuery.Union(successJobRequest),

                    new PropertyInfo[] { typeof(Report).GetProperty("Id"), typeof(Report).GetProperty("ColorId") },
                    new DisplayInfo[] {
                    new DisplayInfo(20){DataMember="Message",Type=typeof(string),DisplayColumnText="Message",Visible=false},
                    new DisplayInfo(4){DataMember="Progress",Type=typeof(int),DisplayColumnText="Progress"},
                    new DisplayInfo(10){DataMember="ScheduledIn",Type=typeof(DateTime),DisplayColumnText="ScheduledIn",OrderByInfos=new OrderByInfo{AscOrDesc=true,Position=0}},
                    new DisplayInfo(10){DataMember="ScheduledOut",Type=typeof(DateTime),DisplayColumnText="ScheduledOut"},
                    new DisplayInfo(10){DataMember="StartTime",Type=typeof(DateTime),DisplayColumnText="StartTime"},
                    new DisplayInfo(10){DataMember="EndTime",Type=typeof(DateTime),DisplayColumnText="EndTime"}
                },
                true
                );
                // Rebuilds a Report from a raw success or failure entity of this job, using the
                // same field mapping as the queries. It also fills FileSystemJobName from the
                // FileSystemJob navigation, or "" when that is null. Any other object, or a
                // request of another job, gives null.
                data.TypeConvertor = (o, s) =>
                {
                    if (o is SuccessFulJobRequest)
                    {
                        if (((SuccessFulJobRequest)o).FileSystemJobId == fileSystemJobId)
                        {
                            return new Report()
                            {
                                FileSystemJobName = ((SuccessFulJobRequest)o).FileSystemJob != null ? ((SuccessFulJobRequest)o).FileSystemJob.FileSystemJobName : "",
                                Id = ((SuccessFulJobRequest)o).SuccessfulJobRequestId,
                                FileSystemJobId = ((SuccessFulJobRequest)o).FileSystemJobId,
                                ImageKey = "SuccessFulJobRequest",
                                ColorId = 1,
                                Message = ((SuccessFulJobRequest)o).Result == "" || ((SuccessFulJobRequest)o).Result == null ? "Success" : ((SuccessFulJobRequest)o).Result,
                                ScheduledIn = ((SuccessFulJobRequest)o).ScheduledIn,
                                ScheduledOut = ((SuccessFulJobRequest)o).ScheduledOut,
                                StartTime = ((SuccessFulJobRequest)o).StartTime,
                                EndTime = ((SuccessFulJobRequest)o).EndTime,
                                Progress = 100
                            };
                        }
                    }
                    else if (o is FailedJobRequest)
                    {
                        if (((FailedJobRequest)o).FileSystemJobId == fileSystemJobId)
                        {
                            return new Report()
                            {
                                FileSystemJobName = ((FailedJobRequest)o).FileSystemJob != null ? ((FailedJobRequest)o).FileSystemJob.FileSystemJobName : "",
                                Id = ((FailedJobRequest)o).FailedJobRequestId,
                                FileSystemJobId = ((FailedJobRequest)o).FileSystemJobId,
                                ImageKey = "FailedJobRequest",
                                ColorId = 2,
                                Message = ((FailedJobRequest)o).FailingReason,
                                ScheduledIn = ((FailedJobRequest)o).ScheduledIn,
                                ScheduledOut = ((FailedJobRequest)o).ScheduledOut,
                                StartTime = ((FailedJobRequest)o).StartTime,
                                EndTime = ((FailedJobRequest)o).FailTime,
                                Progress = ((FailedJobRequest)o).Progress
                            };
                        }
                    }
                    return null;
                };
                // Request history allows only expanding, filtering and going up.
                listContainer = createBindableListView(data, pathString + "/" + display, tabPage.Name + "ListView", tabPage.Tag as TabPageControlBackWardNavigationInfo);
                listContainer.SupportAdding = false;
                listContainer.SupportDeleting = false;
                listContainer.SupportEditing = false;
                listContainer.SupportExpand = true;
                listContainer.SupportFiltering = true;
                listContainer.SupportSearching = false;
                listContainer.SupportUpGoing = true;
                listContainer.IsInSearch = false;
                listContainer.ContextMenuStrip = refreshcontextMenuStrip1;
                listContainer.TotalCount = data.TotalCount;
                listContainer.Bind("TotalCount", data, "TotalCount");
                #endregion
            }
            #endregion

            #region Job
            else if (tag is Job)
            {
                // Captured for both the query and the convertor.
                long jobId = (tag as Job).JobId;
                display = (tag as Job).JobName;
                // File system jobs of this job, newest first. The query orders by JobCreationDate
                // descending, and that column's sort info has AscOrDesc set to false, so it is the
                // first sort column with the same direction.
                EnhancedObservable<FileSystemJob> data = new EnhancedObservable<FileSystemJob>(StateLessQueryManager.Create(_objectContextProvider).GetIQueryable<FileSystemJob>().Where(o => o.JobId == jobId).OrderByDescending(o => o.JobCreationDate), new PropertyInfo[] { typeof(FileSystemJob).GetProperty("FileSystemJobId") },
                    new DisplayInfo[] {
                        new DisplayInfo(10){DataMember="FileSystemJobName",Type=typeof(string),DisplayColumnText="Name"},
                        new DisplayInfo(3) { DataMember = "PriorityInJob", Type = typeof(int), DisplayColumnText = "Priority" },
                        new DisplayInfo(10){DataMember="Job.JobName",Type=typeof(string),DisplayColumnText="Job Name"},
                        new DisplayInfo(10) { DataMember = "JobCreationDate", OrderByInfos = new OrderByInfo { AscOrDesc = false, Position = 0 }, Type = typeof(DateTime), DisplayColumnText = "CreationDate" }},
                     true
                );
                // Accepts a FileSystemJob only when it belongs to this job, and null for
                // everything else.
                data.TypeConvertor = (o, s) =>
                {
                    if (o is FileSystemJob)
                    {
                        if (((FileSystemJob)o).JobId == jobId)
                        {
                            return (FileSystemJob)o;
                        }
                        else return null;
                    }
                    return null;
                };
                // Read-only listing apart from expanding and filtering, with the refresh menu
                // strip.
                listContainer = createBindableListView(data, pathString + "/" + display, tabPage.Name + "ListView", tabPage.Tag as TabPageControlBackWardNavigationInfo);
                listContainer.SupportAdding = false;
                listContainer.SupportDeleting = false;
                listContainer.SupportEditing = false;
                listContainer.SupportExpand = true;
                listContainer.SupportFiltering = true;
                listContainer.SupportSearching = false;
               listContainer.SupportUpGoing = true;
                listContainer.IsInSearch = false;
                

                listContainer.ContextMenuStrip = refreshcontextMenuStrip1;
                listContainer.TotalCount = data.TotalCount;
                listContainer.Bind("TotalCount", data, "TotalCount");
            }
            #endregion

            #region Windows MessageForm
            else

            {
                // A Report row, as listed under a FileSystemJob, opens a message window and
                // returns null. Any other type opens nothing and also yields null.
                if (tag is Report)
                {
                    #region XMLDECODER
                    // Same CopyDetail decoding as for a failed request, applied to the report's
                    // Message, which for a success row is its Result text or "Success".
                    try
                    {
                        var decoder = new XmlSerializer(typeof(CopyDetail));
                        var xmlReader = new XmlTextReader(new StringReader((((Report)tag).Message)));
                        xmlReader.DtdProcessing = DtdProcessing.Prohibit;
                        xmlReader.XmlResolver = null;
                        if (decoder.CanDeserialize(xmlReader))

                        {
                            // Shown modally over this form. A failed TabControl cast falls into
                            // the catch below like any other error.
                            new AdvancedMessageForm((CopyDetail)decoder.Deserialize(xmlReader), imageList1, this, _objectContextProvider, (TabControl)tabPage.Parent)
                            { StartPosition = FormStartPosition.CenterParent }.ShowDialog();

                            return null;
                        }
                    }
                    catch (Exception)
                    {
                    }
                    #endregion
                    // Fallback when the message is not a CopyDetail or reading it threw: the plain
                    // text is shown in a MessageForm.
                    MessageForm message = new MessageForm();
                    message.SetMessage(((Report)tag).Message);
                    message.StartPosition = FormStartPosition.CenterParent;
                    message.ShowDialog();
                    return null;
                }
                // Types no branch handles leave display empty and open nothing.
                return null;
            }

            #endregion
            #endregion
            // The view built by whichever branch ran, or null for a RunningJobRequest whose Status
            // is not 2.
            return listContainer;
        }
    }
}
