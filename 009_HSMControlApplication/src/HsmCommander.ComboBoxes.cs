/*
 * Builds the list for one console section. The section's Selections value picks an entity type,
 * and the method wraps a new stateless query over that type in an EnhancedObservable, together
 * with its key properties, its column definitions and a converter that passes only that type.
 * createBindableListView turns the observable into a ListContainer named after the tab page. The
 * method then sets which operations the container allows and which context menu it uses, and binds
 * its TotalCount to the observable's. Reports merge failed and successful job requests into one
 * Report query; every other section reads a single entity type, with eager includes where columns
 * read through navigations.
 */
using DevExpress.XtraEditors;
using QueryManagerCacheAndNotification;
using GALROVEL.Utility.Collections;
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace HSMControlApplication
{
    public partial class HsmCommander : XtraForm, BrinoDor.DataServiceNotificatorInterface
    {



        /// <summary>
        /// Each call creates a new query manager through StateLessQueryManager.Create and a new
        /// EnhancedObservable for the chosen section. The navigation info supplies the section,
        /// through its single entry, and the display name passed to createBindableListView; the tab
        /// page supplies the control name and its Tag.
        /// </summary>
        private ListContainer ComboBoxesSelectedChanged( TabPageControlBackWardNavigationInfo tabPageControlBackWardNavigationInfo, TabPage tabPage, bool gotoPage )
        {
            // Stays null only until a case assigns it. The default case throws, so the return is
            // reached only after one of the cases has run.
            ListContainer listContainer = null;
            // The navigation info must hold exactly one entry whose Obj is a Selections value;
            // Single() throws if the list is empty or has more than one entry, and the cast throws
            // if Obj is some other type.
            switch ((Selections)tabPageControlBackWardNavigationInfo.GetList().Single().Obj)
            {
                // Both halves include FileSystemJob because JobId and FileSystemJobName are read
                // through it. The key is Id together with ColorId: failed rows take Id from
                // FailedJobRequestId with ColorId 2, and successful rows take it from
                // SuccessfulJobRequestId with ColorId 1. A failed and a successful request that
                // share a number, say 7, therefore still have the distinct keys (7, 2) and (7, 1).
                // Successful rows always show Progress 100, and the message "Success" when Result
                // is null or empty.
                case Selections.Reports:
                    // Failed and successful requests are projected into one Report shape so that a
                    // single Union can be sorted, filtered and counted together. Both projections
                    // must set the same members, because the query is translated as a set union.
                    EnhancedObservable<Report> enhancedObservableForProgramRunning = new EnhancedObservable<Report>( QueryManagerCacheAndNotification.StateLessQueryManager.Create( this._objectContextProvider ).GetIQueryable<FailedJobRequest>( new string[1]
                    {
                        "FileSystemJob"
                    } ).Select( o => new Report()
                    {
                        JobId = o.FileSystemJob.JobId,
                        FileSystemJobName = o.FileSystemJob.FileSystemJobName,
                        Id = o.FailedJobRequestId,
                        FileSystemJobId = o.FileSystemJobId,
                        ImageKey = nameof( FailedJobRequest ),
                        ColorId = 2,
                        Message = o.FailingReason,
                        ScheduledIn = o.ScheduledIn,
                        ScheduledOut = o.ScheduledOut,
                        StartTime = o.StartTime,
                        EndTime = o.FailTime,
                        Progress = o.Progress
                    } ).Union( QueryManagerCacheAndNotification.StateLessQueryManager.Create( this._objectContextProvider ).GetIQueryable<SuccessFulJobRequest>( new string[1]
                    {
                        "FileSystemJob"
                    } ).Select( o => new Report()
                    {
                        JobId = o.FileSystemJob.JobId,
                        FileSystemJobName = o.FileSystemJob.FileSystemJobName,
                        Id = o.SuccessfulJobRequestId,
                        FileSystemJobId = o.FileSystemJobId,
                        ImageKey = nameof( SuccessFulJobRequest ),
                        ColorId = 1,
                        Message = o.Result == "" || o.Result == null ? "Success" : o.Result,
                        ScheduledIn = o.ScheduledIn,
                        ScheduledOut = o.ScheduledOut,
                        StartTime = o.StartTime,
                        EndTime = o.EndTime,
                        Progress = 100
                    } ) ),
                    new PropertyInfo[]
                    {
                        typeof(Report).GetProperty( "Id" ),typeof(Report).GetProperty( "ColorId" )
                    },
                    new DisplayInfo[]
                    {
                        new DisplayInfo( 50 ) {
                            // The message column is kept in the bound data but hidden from the
                            // grid.
                            DataMember = "Message", Type = typeof(string), DisplayColumnText = "Message",Visible=false
                        },
                        new DisplayInfo( (int)(Math.Round( 20.0 ) ) )
                        {
                            // (int)Math.Round(20.0) is simply 20; every rounded argument in this
                            // method is a whole number, so each DisplayInfo receives the literal
                            // shown.
                            DataMember = "FileSystemJobName", Type = typeof(string),DisplayColumnText="FileSystemJobName"
                        },
                        new DisplayInfo( 4 )
                        {
                            DataMember = "Progress", Type = typeof(int), DisplayColumnText = "Progress"
                        },
                        new DisplayInfo( (int)( Math.Round( 10.0 ) ) )
                        {
                            // This is the only ordering for reports: newest ScheduledIn first,
                            // with AscOrDesc false meaning descending.
                            DataMember = "ScheduledIn", Type = typeof(DateTime),DisplayColumnText = "ScheduledIn",OrderByInfos=new DisplayInfo.OrderByInfo(){ AscOrDesc=false, Position=0},
                        },
                        new DisplayInfo( (int)( Math.Round( 10.0 ) ) )
                        {
                            // Both projections fill ScheduledOut; among the four DateTime columns
                            // of this list, only ScheduledIn carries an OrderByInfo.
                            DataMember = "ScheduledOut", Type = typeof(DateTime),DisplayColumnText = "ScheduledOut"
                        },
                        new DisplayInfo( (int)( Math.Round( 10.0 ) ) )
                        {
                            DataMember = "StartTime", Type = typeof(DateTime),DisplayColumnText = "StartTime"
                        },
                        new DisplayInfo( (int)( Math.Round( 10.0 ) ) )
                        {
                            // For failed requests EndTime holds FailTime, and for successful ones
                            // it holds the request's own EndTime, so this one column covers both
                            // outcomes.
                            DataMember = "EndTime", Type = typeof(DateTime),DisplayColumnText = "EndTime"
                        }
                    }, showOnlyFromUi: true );
                    // The converter hands back the row only when it is a Report and returns null
                    // for anything else, so items of the wrong type are not shown as rows.
                    enhancedObservableForProgramRunning.TypeConvertor = (o, s) =>
                    {
                        Report report;
                        if( ( report = o as Report ) == null )
                        {
                            return null;
                        }
                        return report;
                    };
                    // The control name is derived from the tab page name, for example "ReportsTab"
                    // gives "ReportsTabListView". The page Tag is passed through as navigation
                    // info and is null when the Tag holds something else.
                    listContainer = createBindableListView( enhancedObservableForProgramRunning, tabPageControlBackWardNavigationInfo.DisplayName, tabPage.Name + "ListView", tabPage.Tag as TabPageControlBackWardNavigationInfo );
                    // Reports are read-only history, so adding, deleting and editing are off.
                    // Going up is allowed here only, among the lists shown.
                    listContainer.SupportAdding = false;
                    listContainer.SupportDeleting = false;
                    listContainer.SupportEditing = false;
                    // SupportExpand and SupportFiltering are turned on for every section this
                    // method builds.
                    listContainer.SupportExpand = true;
                    listContainer.SupportFiltering = true;
                    listContainer.SupportSearching = false;
                    listContainer.SupportUpGoing = true;
                    // IsInSearch starts false on every list, including the tape list, which
                    // supports searching.
                    listContainer.IsInSearch = false;
                    // Menus follow the section: the run menu for reports, running jobs and
                    // file-system jobs; the refresh menu for agents, agent pools, tape pools and
                    // jobs; contextMenuStrip1 for tapes; and the answer menu for prompts.
                    listContainer.ContextMenuStrip = runcontextMenuStrip1;
                    // TotalCount is copied once before binding so that the first display already
                    // shows a count; the binding then keeps it in step with later changes.
                    listContainer.TotalCount = enhancedObservableForProgramRunning.TotalCount;
                    // Both property names are passed as strings, so renaming TotalCount on either
                    // the container or the observable would not be caught by the compiler; every
                    // case binds this same pair.
                    listContainer.Bind( "TotalCount", enhancedObservableForProgramRunning, "TotalCount" );
                    break;
                // Agents are read from the Agent set alone, with no includes, since both columns,
                // AgentName and IsOnline, are members of Agent itself; AgentId is the key.
                case Selections.Agents:
                    EnhancedObservable<Agent> enhancedObservableForAgent = new EnhancedObservable<Agent>(
                        QueryManagerCacheAndNotification.StateLessQueryManager.Create( this._objectContextProvider ).GetIQueryable<Agent>(),
                        new PropertyInfo[]
                        {
                            typeof(Agent).GetProperty( "AgentId" )
                        },
                        new DisplayInfo[]
                        {
                            new DisplayInfo( (int)(Math.Round (20.00))) {
                                // Agents are ordered by name, ascending.
                                DataMember = "AgentName", OrderByInfos=new DisplayInfo.OrderByInfo(){ AscOrDesc=true,Position=0 }, Type = typeof(string),DisplayColumnText = "Name"
                            },
                            new DisplayInfo( 5 ) {
                                DataMember = "IsOnline", Type = typeof(bool), DisplayColumnText="IsOnline"
                            }
                        }, showOnlyFromUi: true );
                    // Same pattern as the Reports converter: an Agent passes through, and any
                    // other item yields null.
                    enhancedObservableForAgent.TypeConvertor = (o, s) =>
                    {
                        Agent agent;
                        if( ( agent = o as Agent ) != null )
                        {
                            return agent;
                        }
                        return null;
                    };
                    // Agents, agent pools, tapes, tape pools and jobs all allow full add, delete
                    // and edit, and they use the refresh menu; tapes are the exception and use
                    // contextMenuStrip1.
                    listContainer = createBindableListView( enhancedObservableForAgent, tabPageControlBackWardNavigationInfo.DisplayName, tabPage.Name + "ListView", tabPage.Tag as TabPageControlBackWardNavigationInfo );
                    listContainer.SupportAdding = true;
                    listContainer.SupportDeleting = true;
                    listContainer.SupportEditing = true;
                    listContainer.SupportExpand = true;
                    listContainer.SupportFiltering = true;
                    listContainer.SupportSearching = false;
                    listContainer.SupportUpGoing = false;
                    listContainer.IsInSearch = false;
                    listContainer.ContextMenuStrip = refreshcontextMenuStrip1;
                    listContainer.TotalCount = enhancedObservableForAgent.TotalCount;
                    // As in every case, the count is copied before the binding is made.
                    listContainer.Bind( "TotalCount", enhancedObservableForAgent, "TotalCount" );
                    break;
                // Agent pools show a single name column, sorted ascending, are read without
                // includes and are keyed by AgentPoolId.
                case Selections.AgentPools:
                    EnhancedObservable<AgentPool> enhancedObservableForAgentPool = new EnhancedObservable<AgentPool>(
                        QueryManagerCacheAndNotification.StateLessQueryManager.Create( this._objectContextProvider ).GetIQueryable<AgentPool>(),
                        new PropertyInfo[]
                        {
                            typeof(AgentPool).GetProperty( "AgentPoolId" )
                        },
                        new DisplayInfo[]
                        {
                            new DisplayInfo( (int)(Math.Round (10.00))) {
                                DataMember = "AgentPoolName", Type = typeof(string),OrderByInfos=new DisplayInfo.OrderByInfo(){ AscOrDesc=true,Position=0 },DisplayColumnText = "Name"
                            } }, showOnlyFromUi: true );
                    // Only AgentPool items pass through; any other item gives null.
                    enhancedObservableForAgentPool.TypeConvertor = (o, s) =>
                    {
                        AgentPool agent;
                        if( ( agent = o as AgentPool ) != null )
                        {
                            return agent;
                        }
                        return null;
                    };
                    listContainer = createBindableListView( enhancedObservableForAgentPool, tabPageControlBackWardNavigationInfo.DisplayName, tabPage.Name + "ListView", tabPage.Tag as TabPageControlBackWardNavigationInfo );
                    listContainer.SupportAdding = true;
                    listContainer.SupportDeleting = true;
                    listContainer.SupportEditing = true;
                    listContainer.SupportExpand = true;
                    listContainer.SupportFiltering = true;
                    listContainer.SupportSearching = false;
                    listContainer.SupportUpGoing = false;
                    listContainer.IsInSearch = false;
                    listContainer.ContextMenuStrip = refreshcontextMenuStrip1;
                    listContainer.TotalCount = enhancedObservableForAgentPool.TotalCount;
                    listContainer.Bind( "TotalCount", enhancedObservableForAgentPool, "TotalCount" );
                    break;
                // Running job requests are keyed by RunningJobRequestId. Two columns carry an
                // OrderByInfo: Status at Position 0, descending, and ScheduledIn at Position 1,
                // ascending. Every other section orders by at most one column.
                case Selections.RunningJobs:
                    // The Include paths FileSystemJob, Agent and Tape are loaded eagerly because
                    // the dotted DataMembers below read through those navigations.
                    EnhancedObservable<RunningJobRequest> enhancedObservableForRunningJobs = new EnhancedObservable<RunningJobRequest>(
                        QueryManagerCacheAndNotification.StateLessQueryManager.Create( this._objectContextProvider ).GetIQueryable<RunningJobRequest>( new string[3]
                        {
                            "FileSystemJob", "Agent", "Tape"
                        } ),
                        new PropertyInfo[]
                        {
                            typeof(RunningJobRequest).GetProperty( "RunningJobRequestId" )
                        }, new DisplayInfo[]
                        {
                            new DisplayInfo( 4 ) {
                                // Progress is a member of the request itself, unlike the job and
                                // name columns, which read through the FileSystemJob include.
                                DataMember = "Progress", Type = typeof(int), DisplayColumnText="Progress"
                            },
                            new DisplayInfo( (int)(Math.Round (20.00))) {
                                // This column is a text value read through a navigation, so it is
                                // neither filterable nor orderable.
                                DataMember = "FileSystemJob.FileSystemRequest1", Type = typeof(string),DisplayColumnText = "Job" , Filterable=false, Orderable=false
                            },
                            new DisplayInfo( (int)(Math.Round (10.00))) {
                                // Read through the FileSystemJob include. Unlike the Job column
                                // above it, this column sets neither Filterable nor Orderable.
                                DataMember = "FileSystemJob.FileSystemJobName", Type = typeof(string),DisplayColumnText = "Name"
                            },
                            new DisplayInfo( 3 ) {
                                DataMember = "Status", Type = typeof(int),OrderByInfos=new DisplayInfo.OrderByInfo(){ AscOrDesc=false,Position=0 },DisplayColumnText = "Status"
                            },
                            new DisplayInfo( (int)(Math.Round (6.00))) {
                                // The column shows Tape.TapeName but reacts to change
                                // notifications on TapeId, because the foreign key changes while
                                // the name sits on another entity.
                                NotifiedMember="TapeId", DataMember = "Tape.TapeName", Type = typeof(string),DisplayColumnText = "Tape Name"
                            },
                            new DisplayInfo( (int)(Math.Round (6.00))) {
                                // In the same way, the agent name column refreshes when AgentId
                                // changes.
                                NotifiedMember="AgentId", DataMember = "Agent.AgentName", Type = typeof(string),DisplayColumnText = "Agent Name"
                            },
                            new DisplayInfo( (int)(Math.Round (10.00))) {
                                // StartTime, EndTime and ScheduledIn are plain DateTime members of
                                // the request and need no include.
                                DataMember = "StartTime", Type = typeof(DateTime),DisplayColumnText = "StartTime"
                            },
                            new DisplayInfo( (int)(Math.Round (10.00))) {
                                DataMember = "EndTime", Type = typeof(DateTime),DisplayColumnText = "EndTime"
                            },
                            new DisplayInfo( (int)(Math.Round (10.00))) {
                                // ScheduledIn carries Position 1, after Status at Position 0;
                                // AscOrDesc true means ascending.
                                DataMember = "ScheduledIn", Type = typeof(DateTime),OrderByInfos=new DisplayInfo.OrderByInfo(){ AscOrDesc=true,Position=1 },DisplayColumnText = "ScheduledIn"
                            },
                            new DisplayInfo( (int)(Math.Round (10.00))) {
                                // Each DataMember must name a member of the list's own entity,
                                // matched by its string; here that entity is RunningJobRequest.
                                DataMember = "ScheduleOut", Type = typeof(DateTime),DisplayColumnText = "ScheduleOut"
                            }}
                        , showOnlyFromUi: true );
                    enhancedObservableForRunningJobs.TypeConvertor = (o, s) =>
                    {
                        RunningJobRequest runningJobRequest;
                        if( ( runningJobRequest = o as RunningJobRequest) != null )
                        {
                            return runningJobRequest;
                        }
                        return null;
                    };
                    listContainer = createBindableListView( enhancedObservableForRunningJobs, tabPageControlBackWardNavigationInfo.DisplayName, tabPage.Name + "ListView", tabPage.Tag as TabPageControlBackWardNavigationInfo );
                    // Running jobs can be deleted from the list but cannot be added or edited
                    // here.
                    listContainer.SupportAdding = false;
                    // Deleting is the only change allowed on this list.
                    listContainer.SupportDeleting = true;
                    listContainer.SupportEditing = false;
                    listContainer.SupportExpand = true;
                    listContainer.SupportFiltering = true;
                    listContainer.SupportSearching = false;
                    listContainer.SupportUpGoing = false;
                    listContainer.IsInSearch = false;
                    listContainer.ContextMenuStrip = runcontextMenuStrip1;
                    listContainer.TotalCount = enhancedObservableForRunningJobs.TotalCount;
                    // TotalCount is copied, then bound, in the same order as the other sections.
                    listContainer.Bind( "TotalCount", enhancedObservableForRunningJobs, "TotalCount" );

                    break;
                // Tapes are keyed by TapeId and read without includes, since every column, the
                // Displayable text ones included, is a member of Tape.
                case Selections.Tapes:
                    // Tapes are the only list with searching turned on.
                    EnhancedObservable<Tape> enhancedObservableTapes = new EnhancedObservable<Tape>(
                        QueryManagerCacheAndNotification.StateLessQueryManager.Create( this._objectContextProvider ).GetIQueryable<Tape>(),
                        new PropertyInfo[]
                        {
                            typeof(Tape).GetProperty( "TapeId" )
                        },
                        new DisplayInfo[]
                        {
                            new DisplayInfo( (int)(Math.Round (6.00))) {
                                // Name is the single sort key of the tape list, ascending.
                                DataMember = "TapeName", Type = typeof(string),DisplayColumnText = "Name",OrderByInfos=new DisplayInfo.OrderByInfo(){AscOrDesc=true,Position=0}
                            },
                            new DisplayInfo( (int)(Math.Round (5.00))) {
                                // The displayable columns for capacity, remaining space and format
                                // are shown as text and cannot be filtered or ordered.
                                DataMember = "DisplayableTapeCapacity", Type = typeof(string),DisplayColumnText = "size",Filterable=false, Orderable=false
                            },
                            new DisplayInfo( (int)(Math.Round (5.00))) {
                                DataMember = "DisplayableTapeRemaining", Type = typeof(string),DisplayColumnText = "remaining",Filterable=false, Orderable=false
                            },
                            new DisplayInfo( (int)(Math.Round (5.00))) {
                                // TapeCurrentPlace is a string column but, unlike the Displayable
                                // columns around it, sets neither Filterable nor Orderable.
                                DataMember = "TapeCurrentPlace", Type = typeof(string),DisplayColumnText = "Current place"
                            },
                            new DisplayInfo( (int)(Math.Round (5.00))) {
                                DataMember = "DisplayableTapeFormat", Type = typeof(string),DisplayColumnText = "format",Filterable=false, Orderable=false
                            },
                            new DisplayInfo( (int)(Math.Round (5.00))) {
                                // Retired and Compressed are the two bool columns of the tape
                                // list.
                                DataMember = "Retired", Type = typeof(bool),DisplayColumnText = "Retired"
                            },
                            new DisplayInfo( (int)(Math.Round (5.00))) {
                                DataMember = "Compressed", Type = typeof(bool),DisplayColumnText = "Compressed"
                            },
                            new DisplayInfo( (int)(Math.Round (10.00))) {
                                DataMember = "Info", Type = typeof(string),DisplayColumnText = "Info"
                            },
                            new DisplayInfo( (int)(Math.Round (10.00))) {
                                DataMember = "TapeBarcode", Type = typeof(string),DisplayColumnText = "barcode"
                            },
                            new DisplayInfo( (int)(Math.Round (10.00)))
                            {
                                // Description closes the tape list's ten columns, as many as the
                                // running jobs list has.
                                DataMember = "Description", Type = typeof(string),DisplayColumnText = "Description"
                            }}
                            , showOnlyFromUi:true);
                    enhancedObservableTapes.TypeConvertor = (o, s) =>
                    {
                        Tape tape;
                        if( ( tape = o as Tape ) != null )
                        {
                            return tape;
                        }
                        return null;
                    };
                    listContainer = createBindableListView( enhancedObservableTapes, tabPageControlBackWardNavigationInfo.DisplayName, tabPage.Name + "ListView", tabPage.Tag as TabPageControlBackWardNavigationInfo );
                    listContainer.SupportAdding = true;
                    listContainer.SupportDeleting = true;
                    listContainer.SupportEditing = true;
                    listContainer.SupportExpand = true;
                    listContainer.SupportFiltering = true;
                    listContainer.SupportSearching = true;
                    listContainer.SupportUpGoing = false;
                    listContainer.IsInSearch = false;
                    // On this list TotalCount is copied before the context menu is set. The order
                    // of these two steps does not matter, as long as the copy comes before Bind.
                    listContainer.TotalCount = enhancedObservableTapes.TotalCount;
                    // contextMenuStrip1 is given to the tape list only.
                    listContainer.ContextMenuStrip = contextMenuStrip1;
                    listContainer.Bind( "TotalCount", enhancedObservableTapes, "TotalCount" );
                    break;
                // Tape pools mirror agent pools: one ascending name column, keyed by TapePoolId,
                // read without includes.
                case Selections.TapePools:
                    var enhancedObservableTapePools = new EnhancedObservable<TapePool>(
                       QueryManagerCacheAndNotification.StateLessQueryManager.Create( this._objectContextProvider ).GetIQueryable<TapePool>(),
                       new PropertyInfo[]
                       {
                            typeof(TapePool).GetProperty( "TapePoolId" )
                       },
                       new DisplayInfo[]
                       {
                            new DisplayInfo( 10 ) {
                                DataMember = "TapePoolName", Type = typeof(string),OrderByInfos=new DisplayInfo.OrderByInfo(){ AscOrDesc=true,Position=0 },DisplayColumnText = "Name"
                            } }, showOnlyFromUi: true );
                    // Only TapePool items pass; any other item gives null.
                    enhancedObservableTapePools.TypeConvertor = (o, s) =>
                    {
                        TapePool tapePool;
                        if( ( tapePool = o as TapePool ) != null )
                        {
                            return tapePool;
                        }
                        return null;
                    };
                    listContainer = createBindableListView( enhancedObservableTapePools, tabPageControlBackWardNavigationInfo.DisplayName, tabPage.Name + "ListView", tabPage.Tag as TabPageControlBackWardNavigationInfo );
                    listContainer.SupportAdding = true;
                    listContainer.SupportDeleting = true;
                    listContainer.SupportEditing = true;
                    listContainer.SupportExpand = true;
                    listContainer.SupportFiltering = true;
                    listContainer.SupportSearching = false;
                    listContainer.SupportUpGoing = false;
                    listContainer.IsInSearch = false;
                    listContainer.ContextMenuStrip = refreshcontextMenuStrip1;
                    listContainer.TotalCount = enhancedObservableTapePools.TotalCount;
                    // Bound after the copy, as in the other sections.
                    listContainer.Bind( "TotalCount", enhancedObservableTapePools, "TotalCount" );
                    break;
                // Jobs show one ascending JobName column and are keyed by JobId.
                case Selections.Jobs:
                    // FileSystemJob is loaded eagerly along with each Job.
                    var enhancedObservableJobs = new EnhancedObservable<Job>(
                        QueryManagerCacheAndNotification.StateLessQueryManager.Create( this._objectContextProvider ).
                        GetIQueryable<Job>( new string[1] { "FileSystemJob" } ),
                        new PropertyInfo[]
                        {
                            typeof( Job).GetProperty( "JobId" )
                        },
                        new DisplayInfo[]
                        {
                            new DisplayInfo( 10 ) {
                                DataMember = "JobName", Type = typeof(string),OrderByInfos=new DisplayInfo.OrderByInfo(){ AscOrDesc=true,Position=0 },DisplayColumnText = "Name"
                            }
                        }, showOnlyFromUi: true );
                    // Only Job items pass; any other item gives null.
                    enhancedObservableJobs.TypeConvertor = (o, s) =>
                    {
                        Job job;
                        if( ( job = o as Job ) != null )
                        {
                            return job;
                        }
                        return null;
                    };
                    listContainer = createBindableListView( enhancedObservableJobs, tabPageControlBackWardNavigationInfo.DisplayName, tabPage.Name + "ListView", tabPage.Tag as TabPageControlBackWardNavigationInfo );
                    listContainer.SupportAdding = true;
                    listContainer.SupportDeleting = true;
                    listContainer.SupportEditing = true;
                    listContainer.SupportExpand = true;
                    listContainer.SupportFiltering = true;
                    listContainer.SupportSearching = false;
                    listContainer.SupportUpGoing = false;
                    listContainer.IsInSearch = false;
                    listContainer.ContextMenuStrip = refreshcontextMenuStrip1;
                    listContainer.TotalCount = enhancedObservableJobs.TotalCount;
                    listContainer.Bind( "TotalCount", enhancedObservableJobs, "TotalCount" );
                    break;
                // File-system jobs are keyed by FileSystemJobId and show their name,
                // PriorityInJob, the owning job's name and JobCreationDate.
                case Selections.FileSystemJobs:
                    // Job is loaded eagerly because the "Job.JobName" column reads through it.
                    var enhancedObservableForFileSystemJobs = new EnhancedObservable<FileSystemJob>(
                         QueryManagerCacheAndNotification.StateLessQueryManager.Create( this._objectContextProvider ).
                         GetIQueryable<FileSystemJob>( new string[1] { "Job" } ),
                         new PropertyInfo[]
                         {
                            typeof(FileSystemJob).GetProperty( "FileSystemJobId" )
                         },
                       new DisplayInfo[]
                           {new DisplayInfo(10)
                           {
                               // The name column has no OrderByInfo; JobCreationDate is the only
                               // sort key of this list.
                               DataMember = "FileSystemJobName", Type = typeof(string),DisplayColumnText = "Name"
                           },
                           new DisplayInfo(3)
                           {
                               DataMember = "PriorityInJob", Type = typeof(int),DisplayColumnText = "Priority"
                           },
                           new DisplayInfo(10)
                           {
                               DataMember = "Job.JobName", Type = typeof(string),DisplayColumnText = "Job Name"
                           },
                           new DisplayInfo( (int)(Math.Round (10.0))) {
                                // File-system jobs are ordered by creation date, newest first.
                                DataMember = "JobCreationDate", OrderByInfos=new DisplayInfo.OrderByInfo(){ AscOrDesc=false,Position=0 }, Type = typeof(DateTime),DisplayColumnText = "CreationDate"
                            }
                           },
                       showOnlyFromUi: true
                     );
                    // Only FileSystemJob items pass; any other item gives null.
                    enhancedObservableForFileSystemJobs.TypeConvertor = (o, s) =>
                    {
                        FileSystemJob fileSystemJob;
                        if( ( fileSystemJob = o as FileSystemJob ) != null )
                        {
                            return fileSystemJob;
                        }
                        return null;
                    };
                    listContainer = createBindableListView( enhancedObservableForFileSystemJobs,
                        tabPageControlBackWardNavigationInfo.DisplayName,
                        tabPage.Name + "ListView", tabPage.Tag as TabPageControlBackWardNavigationInfo );
                    // File-system jobs cannot be added from this list, but they can be edited and
                    // deleted. They share the run menu with reports and running jobs.
                    listContainer.SupportAdding = false;
                    listContainer.SupportDeleting = true;
                    listContainer.SupportEditing = true;
                    listContainer.SupportExpand = true;
                    listContainer.SupportFiltering = true;
                    listContainer.SupportSearching = false;
                    listContainer.SupportUpGoing = false;
                    listContainer.IsInSearch = false;
                    listContainer.ContextMenuStrip = runcontextMenuStrip1;
                    // The hand cursor is set only on the file-system job and prompt lists.
                    listContainer.Cursor = Cursors.Hand;
                    listContainer.TotalCount = enhancedObservableForFileSystemJobs.TotalCount;
                    // TotalCount is copied, then bound, as in every case.
                    listContainer.Bind( "TotalCount", enhancedObservableForFileSystemJobs, "TotalCount" );
                    break;
                // Prompts are keyed by PromptId, and none of their columns carries an OrderByInfo.
                // They are the only list built with showOnlyFromUi false; every other section
                // passes true.
                case Selections.Prompt:

                    // Both RunningJobRequest and its FileSystemJob are included so that the
                    // three-level job name column can be read.
                    var enhancedObservablePrompts = new EnhancedObservable<Prompt>(
                             QueryManagerCacheAndNotification.StateLessQueryManager.Create( this._objectContextProvider ).
                             GetIQueryable<Prompt>( new string[2] { "RunningJobRequest", "RunningJobRequest.FileSystemJob" } ),
                             new PropertyInfo[]
                             {
                                typeof(Prompt).GetProperty( "PromptId" )
                             },
                           new DisplayInfo[]
                               {new DisplayInfo(20)
                               {
                                   // PromptMessage is a member of Prompt itself, while the job
                                   // name column below reads two navigations deep, through
                                   // RunningJobRequest and then FileSystemJob.
                                   DataMember = "PromptMessage", Type = typeof(string),DisplayColumnText = "Message"
                               },
                               new DisplayInfo(10)
                               {
                                   DataMember = "RunningJobRequest.FileSystemJob.FileSystemJobName", Type = typeof(string),DisplayColumnText = "Job Name"
                               }
                               },
                           showOnlyFromUi: false
                         );
                    // Only Prompt items pass; any other item gives null.
                    enhancedObservablePrompts.TypeConvertor = ( o, s ) =>
                    {
                        Prompt prompt;
                        if( ( prompt = o as Prompt ) != null )
                        {
                            return prompt;
                        }
                        return null;
                    };
                    listContainer = createBindableListView( enhancedObservablePrompts,
                        tabPageControlBackWardNavigationInfo.DisplayName,
                        tabPage.Name + "ListView", tabPage.Tag as TabPageControlBackWardNavigationInfo );
                    // Prompts cannot be added, deleted or edited here; they are handled through
                    // the answer menu.
                    listContainer.SupportAdding = false;
                    listContainer.SupportDeleting = false;
                    listContainer.SupportEditing = false;
                    listContainer.SupportExpand = true;
                    listContainer.SupportFiltering = true;
                    listContainer.SupportSearching = false;
                    listContainer.SupportUpGoing = false;
                    listContainer.IsInSearch = false;
                    // answercontextMenuStrip1 is used by the prompt list only.
                    listContainer.ContextMenuStrip = answercontextMenuStrip1;
                    listContainer.Cursor = Cursors.Hand;
                    listContainer.TotalCount = enhancedObservablePrompts.TotalCount;
                    listContainer.Bind( "TotalCount", enhancedObservablePrompts, "TotalCount" );

                    break;
                // Reached for any value cast from Obj that has no case above, including numeric
                // values that no named Selections member holds.
                default:
                    // Any Selections value that has no case above is rejected with this exception
                    // instead of returning null.
                    throw new ArgumentOutOfRangeException();
            }
            // The caller receives a container that is already configured and bound for the chosen
            // section.
            return listContainer;
        }
    }
}
