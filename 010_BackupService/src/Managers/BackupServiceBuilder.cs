/*
 * Checks a license, builds the backup server's data, authorization, notification, agent, job and
 * schedule managers around one shared synthesizer, and then opens two authenticated network hosts.
 * The constructor checks the license before building anything. It starts a background loop that
 * polls the hardware token through the form's UI thread. It then creates the managers in
 * dependency order and starts the job manager off-thread. License problems and job manager
 * failures both reach callers through the single Failed event, tagged hard or soft.
 * RunHostsAsNonDuplex must be called after construction to open the hosts, and Dispose tears
 * everything down and ends the polling loop.
 */
using System;
using System.Data.Entity.Core.EntityClient;
using System.IdentityModel.Selectors;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Serialization;
using BackupService.AgentNamespace;
using BackupService.Data;
using DataToBusinessSynthesizer;
using HostUtilities;
using HSMService;
using GALROVEL.LicenseUtillity;
using DataToBusinessSynthesizerInvokingOrders = DataToBusinessSynthesizer.DataToBusinessSynthesizerInvokingOrders;
using AgentManager = BackupService.AgentNamespace.AgentManager;

namespace BackupService.Managers
{
    /// <summary>
    /// Owns every manager it creates and the two hosts opened later, so one Dispose call releases
    /// them all; a constructor that throws leaves no instance to dispose, which is why the license
    /// singleton is cleaned up inside the constructor's own catch.
    /// </summary>
    public class BackupServiceBuilder : IDisposable
    {
        #region config string
        /// <summary>
        /// Routing table in XML, deserialized into _config and given to the synthesizer
        /// constructor. Each phase element (Adding, Deleting, Changing, Materializing and the
        /// past-tense Added, Deleted, Changed, Materialized) lists, per entity name, the business
        /// object names attached to that phase. In the present-tense phases every entity lists
        /// AuthorizationManager, and a few also list DataSecurityAware or JobManager. In the
        /// past-tense phases every entity lists BackupServiceNotificator, and a few also list
        /// JobManager or ScheduleManager. The root xmlns must match what XmlSerializer expects for
        /// the target type, or Deserialize throws.
        /// </summary>
        private const string PositionOfOrdering = @"<?xml version=""1.0"" encoding=""utf-8"" ?>
<DataToBusinessSynthesizerInvokingOrders xmlns=""http://zenronex.com/DataToBusinessSynthesizerInvokingOrders"" >
  <Adding>
    <Entity entityName=""Agent"">
      <BusinessObjectName name=""AuthorizationManager""/>
      <BusinessObjectName name=""DataSecurityAware""/>
    </Entity>    
    <Entity entityName=""Agent_AgentPool"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
 <Entity entityName=""FileSystemEntryMetadataValue"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
    <Entity entityName=""AgentPool"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
    <Entity entityName=""AgentResource"">
      <BusinessObjectName name=""AuthorizationManager""/>
      <BusinessObjectName name=""DataSecurityAware""/>
    </Entity>
    <Entity entityName=""AgentResourceMetaData"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
    <Entity entityName=""CommandAgent"">
      <BusinessObjectName name=""AuthorizationManager""/>
      <BusinessObjectName name=""DataSecurityAware""/>
    </Entity>
    <Entity entityName=""CommandAgentType"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
    <Entity entityName=""FailedJobRequest"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
    <Entity entityName=""FileSystemJob"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
    <Entity entityName=""Job"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
    <Entity entityName=""Job_CommandAgent"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
    <Entity entityName=""Prompt"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
    <Entity entityName=""ResourceProtocolType"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
    <Entity entityName=""Role"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
    <Entity entityName=""Role_ServiceFunction"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
    <Entity entityName=""RunningJobRequest"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
    <Entity entityName=""ScheduleUnit"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
    <Entity entityName=""ScheduleUnitCalendar"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
    <Entity entityName=""ScheduleUnitType"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
    <Entity entityName=""ServiceAlert"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
    <Entity entityName=""ServiceAlertType"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
    <Entity entityName=""ServiceFunction"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
    <Entity entityName=""SuccessFulJobRequest"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
    <Entity entityName=""SystemState"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
    <Entity entityName=""Tape"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
    <Entity entityName=""Tape_TapePool"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
    <Entity entityName=""TapeDrive"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
    <Entity entityName=""TapeFormat"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
    <Entity entityName=""TapeLib"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
    <Entity entityName=""TapePool"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
    <Entity entityName=""TapeType"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
    <Entity entityName=""User"">
      <BusinessObjectName name=""AuthorizationManager""/>
      <BusinessObjectName name=""DataSecurityAware""/>
    </Entity>
    <Entity entityName=""User_Role"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
<Entity entityName=""FileSystemEntry"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
<Entity entityName=""FileSystemEntryMetaData"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>

<Entity entityName=""FileSystemEntry_FileSystemEntryMetaData"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
  </Adding>
  <Deleting>

    <Entity entityName=""Agent"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
    <Entity entityName=""Agent_AgentPool"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
    <Entity entityName=""AgentPool"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
    <Entity entityName=""AgentResource"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
<Entity entityName=""AgentResourceMetaData"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
    <Entity entityName=""CommandAgent"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
    <Entity entityName=""CommandAgentType"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
    <Entity entityName=""FailedJobRequest"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
    <Entity entityName=""FileSystemJob"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
    <Entity entityName=""Job"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
    <Entity entityName=""Job_CommandAgent"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
    <Entity entityName=""Prompt"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
    <Entity entityName=""ResourceProtocolType"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
    <Entity entityName=""Role"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
    <Entity entityName=""Role_ServiceFunction"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
    <Entity entityName=""RunningJobRequest"">
      <BusinessObjectName name=""AuthorizationManager""/>
 <BusinessObjectName name=""JobManager""/>
    </Entity>
    <Entity entityName=""ScheduleUnit"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
    <Entity entityName=""ScheduleUnitCalendar"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
    <Entity entityName=""ScheduleUnitType"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
    <Entity entityName=""ServiceAlert"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
    <Entity entityName=""ServiceAlertType"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
    <Entity entityName=""ServiceFunction"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
    <Entity entityName=""SuccessFulJobRequest"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
    <Entity entityName=""SystemState"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
    <Entity entityName=""Tape"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
    <Entity entityName=""Tape_TapePool"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
    <Entity entityName=""TapeDrive"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
    <Entity entityName=""TapeFormat"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
    <Entity entityName=""TapeLib"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
    <Entity entityName=""TapePool"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
    <Entity entityName=""TapeType"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
    <Entity entityName=""User"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
    <Entity entityName=""User_Role"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
<Entity entityName=""FileSystemEntry"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
<Entity entityName=""FileSystemEntryMetaData"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
<Entity entityName=""FileSystemEntryMetadataValue"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
<Entity entityName=""FileSystemEntry_FileSystemEntryMetaData"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
  </Deleting>
  <Changing>
    <Entity entityName=""Agent"">
      <BusinessObjectName name=""AuthorizationManager""/>
      <BusinessObjectName name=""DataSecurityAware""/>
    </Entity>
    <Entity entityName=""Agent_AgentPool"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
    <Entity entityName=""AgentPool"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
    <Entity entityName=""AgentResource"">
      <BusinessObjectName name=""AuthorizationManager""/>
      <BusinessObjectName name=""DataSecurityAware""/>
    </Entity>
<Entity entityName=""AgentResourceMetaData"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
    <Entity entityName=""CommandAgent"">
      <BusinessObjectName name=""AuthorizationManager""/>
      <BusinessObjectName name=""DataSecurityAware""/>
    </Entity>
    <Entity entityName=""CommandAgentType"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
    <Entity entityName=""FailedJobRequest"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
    <Entity entityName=""FileSystemJob"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
    <Entity entityName=""Job"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
    <Entity entityName=""Job_CommandAgent"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
    <Entity entityName=""Prompt"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
    <Entity entityName=""ResourceProtocolType"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
    <Entity entityName=""Role"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
    <Entity entityName=""Role_ServiceFunction"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
    <Entity entityName=""RunningJobRequest"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
    <Entity entityName=""ScheduleUnit"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
    <Entity entityName=""ScheduleUnitCalendar"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
    <Entity entityName=""ScheduleUnitType"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
    <Entity entityName=""ServiceAlert"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
    <Entity entityName=""ServiceAlertType"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
    <Entity entityName=""ServiceFunction"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
    <Entity entityName=""SuccessFulJobRequest"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
    <Entity entityName=""SystemState"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
    <Entity entityName=""Tape"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
    <Entity entityName=""Tape_TapePool"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
    <Entity entityName=""TapeDrive"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
    <Entity entityName=""TapeFormat"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
    <Entity entityName=""TapeLib"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
    <Entity entityName=""TapePool"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
    <Entity entityName=""TapeType"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
    <Entity entityName=""User"">
      <BusinessObjectName name=""AuthorizationManager""/>
      <BusinessObjectName name=""DataSecurityAware""/>
    </Entity>
    <Entity entityName=""User_Role"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
<Entity entityName=""FileSystemEntry"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
<Entity entityName=""FileSystemEntryMetaData"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
<Entity entityName=""FileSystemEntryMetadataValue"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
<Entity entityName=""FileSystemEntry_FileSystemEntryMetaData"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
  </Changing>
  <Materializing>
 
    <Entity entityName=""Agent"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
    <Entity entityName=""Agent_AgentPool"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
    <Entity entityName=""AgentPool"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
    <Entity entityName=""AgentResource"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
<Entity entityName=""AgentResourceMetaData"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
    <Entity entityName=""CommandAgent"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
    <Entity entityName=""CommandAgentType"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
    <Entity entityName=""FailedJobRequest"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
    <Entity entityName=""FileSystemJob"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
    <Entity entityName=""Job"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
    <Entity entityName=""Job_CommandAgent"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
    <Entity entityName=""Prompt"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
    <Entity entityName=""ResourceProtocolType"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
    <Entity entityName=""Role"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
    <Entity entityName=""Role_ServiceFunction"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
    <Entity entityName=""RunningJobRequest"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
    <Entity entityName=""ScheduleUnit"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
    <Entity entityName=""ScheduleUnitCalendar"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
    <Entity entityName=""ScheduleUnitType"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
    <Entity entityName=""ServiceAlert"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
    <Entity entityName=""ServiceAlertType"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
    <Entity entityName=""ServiceFunction"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
    <Entity entityName=""SuccessFulJobRequest"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
    <Entity entityName=""SystemState"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
    <Entity entityName=""Tape"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
    <Entity entityName=""Tape_TapePool"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
    <Entity entityName=""TapeDrive"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
    <Entity entityName=""TapeFormat"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
    <Entity entityName=""TapeLib"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
    <Entity entityName=""TapePool"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
    <Entity entityName=""TapeType"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
    <Entity entityName=""User"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
    <Entity entityName=""User_Role"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
<Entity entityName=""FileSystemEntry"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
<Entity entityName=""FileSystemEntryMetaData"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
<Entity entityName=""FileSystemEntryMetadataValue"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
<Entity entityName=""FileSystemEntry_FileSystemEntryMetaData"">
      <BusinessObjectName name=""AuthorizationManager""/>
    </Entity>
  </Materializing>
  <Added>
    <Entity entityName=""Agent"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
      <BusinessObjectName name=""JobManager"" />
    </Entity>
    <Entity entityName=""Agent_AgentPool"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
      <BusinessObjectName name=""JobManager"" />
    </Entity>
    <Entity entityName=""AgentPool"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
      <BusinessObjectName name=""JobManager"" />
    </Entity>
    <Entity entityName=""AgentResource"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
      <BusinessObjectName name=""JobManager"" />
    </Entity>
<Entity entityName=""AgentResourceMetaData"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
    <Entity entityName=""CommandAgent"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
    <Entity entityName=""CommandAgentType"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
    <Entity entityName=""FailedJobRequest"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
    <Entity entityName=""FileSystemJob"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
    <Entity entityName=""Job"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
    <Entity entityName=""Job_CommandAgent"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
    <Entity entityName=""Prompt"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
    <Entity entityName=""ResourceProtocolType"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
    <Entity entityName=""Role"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
    <Entity entityName=""Role_ServiceFunction"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
    <Entity entityName=""RunningJobRequest"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
      <BusinessObjectName name=""JobManager""/>
    </Entity>
    <Entity entityName=""ScheduleUnit"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
    <Entity entityName=""ScheduleUnitCalendar"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
    <Entity entityName=""ScheduleUnitType"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
    <Entity entityName=""ServiceAlert"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
    <Entity entityName=""ServiceAlertType"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
    <Entity entityName=""ServiceFunction"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
    <Entity entityName=""SuccessFulJobRequest"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
    <Entity entityName=""SystemState"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
    <Entity entityName=""Tape"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
    <Entity entityName=""Tape_TapePool"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
    <Entity entityName=""TapeDrive"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
    <Entity entityName=""TapeFormat"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
    <Entity entityName=""TapeLib"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
    <Entity entityName=""TapePool"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
    <Entity entityName=""TapeType"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
    <Entity entityName=""User"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
    <Entity entityName=""User_Role"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
<Entity entityName=""FileSystemEntry"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
<Entity entityName=""FileSystemEntryMetaData"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
<Entity entityName=""FileSystemEntryMetadataValue"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
<Entity entityName=""FileSystemEntry_FileSystemEntryMetaData"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
  </Added>
  <Deleted>

    <Entity entityName=""Agent"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
    <Entity entityName=""Agent_AgentPool"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
    <Entity entityName=""AgentPool"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
    <Entity entityName=""AgentResource"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
<Entity entityName=""AgentResourceMetaData"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
    <Entity entityName=""CommandAgent"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
    <Entity entityName=""CommandAgentType"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
    <Entity entityName=""FailedJobRequest"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
    <Entity entityName=""FileSystemJob"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
    <Entity entityName=""Job"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
      <BusinessObjectName name=""ScheduleManager""/>
    </Entity>
    <Entity entityName=""Job_CommandAgent"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
    <Entity entityName=""Prompt"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
    <Entity entityName=""ResourceProtocolType"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
    <Entity entityName=""Role"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
    <Entity entityName=""Role_ServiceFunction"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
    <Entity entityName=""RunningJobRequest"">
<BusinessObjectName name=""JobManager""/>
      <BusinessObjectName name=""BackupServiceNotificator""/>
 
    </Entity>
    <Entity entityName=""ScheduleUnit"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
    <Entity entityName=""ScheduleUnitCalendar"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
    <Entity entityName=""ScheduleUnitType"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
    <Entity entityName=""ServiceAlert"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
    <Entity entityName=""ServiceAlertType"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
    <Entity entityName=""ServiceFunction"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
    <Entity entityName=""SuccessFulJobRequest"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
    <Entity entityName=""SystemState"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
    <Entity entityName=""Tape"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
    <Entity entityName=""Tape_TapePool"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
    <Entity entityName=""TapeDrive"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
    <Entity entityName=""TapeFormat"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
    <Entity entityName=""TapeLib"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
    <Entity entityName=""TapePool"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
    <Entity entityName=""TapeType"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
    <Entity entityName=""User"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
    <Entity entityName=""User_Role"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
<Entity entityName=""FileSystemEntry"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
<Entity entityName=""FileSystemEntryMetaData"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
<Entity entityName=""FileSystemEntryMetadataValue"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
<Entity entityName=""FileSystemEntry_FileSystemEntryMetaData"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
  </Deleted>
  <Changed>
    <Entity entityName=""Agent"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
    <Entity entityName=""Agent_AgentPool"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
    <Entity entityName=""AgentPool"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
    <Entity entityName=""AgentResource"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
<Entity entityName=""AgentResourceMetaData"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
    <Entity entityName=""CommandAgent"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
    <Entity entityName=""CommandAgentType"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
    <Entity entityName=""FailedJobRequest"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
    <Entity entityName=""FileSystemJob"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
<BusinessObjectName name=""JobManager""/>
    </Entity>
    <Entity entityName=""Job"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
      <BusinessObjectName name=""ScheduleManager""/>
    </Entity>
    <Entity entityName=""Job_CommandAgent"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
    <Entity entityName=""Prompt"">
      <BusinessObjectName name=""BackupServiceNotificator""/> 
      <BusinessObjectName name=""JobManager""/>
    </Entity>
    <Entity entityName=""ResourceProtocolType"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
    <Entity entityName=""Role"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
    <Entity entityName=""Role_ServiceFunction"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
    <Entity entityName=""RunningJobRequest"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
    <Entity entityName=""ScheduleUnit"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
    <Entity entityName=""ScheduleUnitCalendar"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
    <Entity entityName=""ScheduleUnitType"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
    <Entity entityName=""ServiceAlert"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
    <Entity entityName=""ServiceAlertType"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
    <Entity entityName=""ServiceFunction"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
    <Entity entityName=""SuccessFulJobRequest"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
    <Entity entityName=""SystemState"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
    <Entity entityName=""Tape"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
    <Entity entityName=""Tape_TapePool"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
    <Entity entityName=""TapeDrive"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
    <Entity entityName=""TapeFormat"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
    <Entity entityName=""TapeLib"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
    <Entity entityName=""TapePool"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
    <Entity entityName=""TapeType"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
    <Entity entityName=""User"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
    <Entity entityName=""User_Role"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
<Entity entityName=""FileSystemEntry"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
<Entity entityName=""FileSystemEntryMetaData"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
<Entity entityName=""FileSystemEntryMetadataValue"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
<Entity entityName=""FileSystemEntry_FileSystemEntryMetaData"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
  </Changed>
  <Materialized>

    <Entity entityName=""Agent"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
    <Entity entityName=""Agent_AgentPool"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
    <Entity entityName=""AgentPool"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
    <Entity entityName=""AgentResource"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
<Entity entityName=""AgentResourceMetaData"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
    <Entity entityName=""CommandAgent"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
    <Entity entityName=""CommandAgentType"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
    <Entity entityName=""FailedJobRequest"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
    <Entity entityName=""FileSystemJob"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
    <Entity entityName=""Job"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
    <Entity entityName=""Job_CommandAgent"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
    <Entity entityName=""Prompt"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
    <Entity entityName=""ResourceProtocolType"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
    <Entity entityName=""Role"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
    <Entity entityName=""Role_ServiceFunction"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
    <Entity entityName=""RunningJobRequest"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
      <BusinessObjectName name=""JobManager""/>
    </Entity>
    <Entity entityName=""ScheduleUnit"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
    <Entity entityName=""ScheduleUnitCalendar"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
    <Entity entityName=""ScheduleUnitType"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
    <Entity entityName=""ServiceAlert"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
    <Entity entityName=""ServiceAlertType"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
    <Entity entityName=""ServiceFunction"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
    <Entity entityName=""SuccessFulJobRequest"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
    <Entity entityName=""SystemState"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
    <Entity entityName=""Tape"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
    <Entity entityName=""Tape_TapePool"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
    <Entity entityName=""TapeDrive"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
    <Entity entityName=""TapeFormat"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
    <Entity entityName=""TapeLib"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
    <Entity entityName=""TapePool"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
    <Entity entityName=""TapeType"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
    <Entity entityName=""User"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
    <Entity entityName=""User_Role"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
<Entity entityName=""FileSystemEntry"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
<Entity entityName=""FileSystemEntryMetaData"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
<Entity entityName=""FileSystemEntryMetadataValue"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
<Entity entityName=""FileSystemEntry_FileSystemEntryMetaData"">
      <BusinessObjectName name=""BackupServiceNotificator""/>
    </Entity>
  </Materialized>
</DataToBusinessSynthesizerInvokingOrders>
          ";
        #endregion

        /// <summary>
        /// Order matters: license start, token polling, product and expiry checks, then manager
        /// construction, so no manager exists unless the license passed. The _config field
        /// initializer has already run before this body, so a malformed routing string fails even
        /// before the license is started.
        /// </summary>
        public BackupServiceBuilder(Form1 form1)
        {
            // If the license manager cannot start, its singleton is disposed before the bare throw
            // rethrows the original exception with its stack intact, so the caller still sees the
            // real cause.
            try
            {
                LicenseManager.Instance.Start("HSMServer.lic");
            }
            catch (Exception)
            {
                LicenseManager.Instance.Dispose();
                throw;
            }
            // Polling loop that runs until Dispose sets _disposed. It checks IsHandleCreated first
            // because Control.Invoke needs the form's window handle, so no check happens until the
            // form has been shown.
            var dongleCheckerDelegate = new Action<Form1>(f =>
            {
                while (!_disposed)
                {
                    if (f.IsHandleCreated)
                    {
                        // The token check is marshalled onto the form's UI thread and its boxed
                        // result is cast back to bool. A false result is reported as a hard
                        // failure through the same handler as license manager problems.
                        if (!(bool)form1.Invoke(new Func<bool>(() => LicenseManager.Instance.CheckDongle())))
                            Instance_ProblemObserved(this,
                                new DongleAndLicenseProblemEventArgs { Exception = new Exception("Token Not Exists") });
                    }
                    // Ten-second interval: while the token stays absent, Failed is raised again on
                    // every pass, so a subscriber sees one hard failure about every 10 seconds
                    // rather than a single event.
                    Thread.Sleep(10000);
                }
            });
            // BeginInvoke runs the loop on a thread-pool thread so the constructor continues.
            // EndInvoke is passed as the completion callback so the asynchronous call is always
            // completed.
            dongleCheckerDelegate.BeginInvoke(form1, dongleCheckerDelegate.EndInvoke, null);
            // The product name read from the license must equal the expected string exactly, since
            // string != is an ordinal, case-sensitive comparison.
            string productName = LicenseManager.Instance.GetValue("ProductName");
            if (productName != "HSMServer")
                throw new Exception("Incorrect License file");
            // ParseExact with the eight-digit year-month-day pattern throws FormatException on any
            // other shape. The parsed value is midnight at the start of that day, so any moment
            // during the named day is already later and counts as expired.
            string expireDateString = LicenseManager.Instance.GetValue("ExpireDate");
            if (DateTime.ParseExact(expireDateString, "yyyyMMdd", null) < DateTime.Now)
                throw new Exception("License Expired");

            // Subscribed only after the product and expiry checks pass, so later license problems
            // raised by the license manager become hard failures on this builder's Failed event.
            LicenseManager.Instance.ProblemObserved += Instance_ProblemObserved;


            // The synthesizer is built first because every manager below takes it, directly or
            // through a manager built before it.
            _dataToBusinessSynthesizer = new DataToBusinessSynthesizer.DataToBusinessSynthesizer(_config);
            // Stored in _dataSecurityAware, built from the same synthesizer that the routing table
            // gives DataSecurityAware entries for.
            _dataSecurityAware = DataSecurityAware.createInstance(_dataToBusinessSynthesizer);
            _authorizationManager = new AuthorizationManager(_dataToBusinessSynthesizer);
            // The notificator gets the authorization manager, and the agent and job managers get
            // the notificator, so this order cannot be rearranged without passing unbuilt
            // references.
            _backupServiceNotificator = new BackupServiceNotificator(_dataToBusinessSynthesizer, _authorizationManager);
            _agentManager = new AgentManager(_dataToBusinessSynthesizer, _backupServiceNotificator);
            var commandAgentManager = new CommandAgentManager();
            // The job manager combines agent handling, a fresh command agent manager,
            // notifications and data access. Its fileSystemCallBacks later becomes the service
            // object for the agent host.
            _jobManager = new JobManager(_agentManager, commandAgentManager, _backupServiceNotificator,
                _dataToBusinessSynthesizer);
            // Subscribed before Start is queued so failures raised while starting still reach this
            // builder's Failed event.
            _jobManager.Failed += JobManagerFailed;
            // Built last because it wraps the job manager and must exist before any host accepts
            // requests.
            _scheduleManager = new ScheduleManager(_jobManager, _dataToBusinessSynthesizer);
            // Start runs on a thread-pool thread so the constructor returns without waiting. Any
            // exception from Start comes out when EndInvoke runs in the completion callback, not
            // in this constructor.
            var jobManagerStarterDelegate = new Action(() => _jobManager.Start());
            jobManagerStarterDelegate.BeginInvoke(jobManagerStarterDelegate.EndInvoke, null);        
        }

        /// <summary>
        /// Single outlet for failures: license and token problems always arrive with HardOrSoft
        /// true, and job manager failures keep the flag the job manager supplied.
        /// </summary>
        public event EventHandler<FailedEventArgs> Failed;

        /// <summary>
        /// The handler is copied to a local first, so a subscriber removed on another thread
        /// between the null check and the call cannot produce a null invocation. The token loop
        /// calls this from a thread-pool thread, so subscribers run on that thread.
        /// </summary>
        protected virtual void OnFailed(bool hardOrSoft, Exception ex)
        {
            var handler = Failed;
            if (handler != null)
                handler(this, new FailedEventArgs { HardOrSoft = hardOrSoft, Exception = ex });
        }


        #region config

        /// <summary>
        /// Field initializer, so it runs before the constructor body. Casting through TextReader
        /// selects the TextReader overload of Deserialize.
        /// </summary>
        private readonly DataToBusinessSynthesizerInvokingOrders _config =
            (DataToBusinessSynthesizerInvokingOrders)new XmlSerializer(typeof(DataToBusinessSynthesizerInvokingOrders))
                .Deserialize((TextReader)new StringReader(PositionOfOrdering));

        #endregion


       

        /// <summary>
        /// Readonly managers assigned once in the constructor, in the dependency order shown there.
        /// </summary>
        private readonly AgentManager _agentManager;
        private readonly AuthorizationManager _authorizationManager;
        private readonly BackupServiceNotificator _backupServiceNotificator;
        private readonly DataToBusinessSynthesizer.DataToBusinessSynthesizer _dataToBusinessSynthesizer;
        private readonly JobManager _jobManager;
        private readonly ScheduleManager _scheduleManager;
        /// <summary>
        /// Holds the instance built over the shared synthesizer; the validators below build their
        /// own instances instead of using this one.
        /// </summary>
        private DataSecurityAware _dataSecurityAware;
        /// <summary>
        /// Null until RunHostsAsNonDuplex runs, which is why Dispose checks it before disposing.
        /// </summary>
        private ServiceProvider _serviceProvider;
        /// <summary>
        /// Also null until RunHostsAsNonDuplex runs; it is the service object for the notificator
        /// host address.
        /// </summary>
        private DataService.DataService _dataService;
/// <summary>
/// Read by the token polling loop on its own thread and set by Dispose; the loop sees the change on
/// its next pass.
/// </summary>
private bool _disposed = false;
        /// <summary>
        /// Shared sink for the license manager's ProblemObserved event and for the token loop's
        /// missing-token report; both count as hard failures.
        /// </summary>
        void Instance_ProblemObserved(object sender, DongleAndLicenseProblemEventArgs e)
        {
            OnFailed(true, e.Exception);
        }

        /// <summary>
        /// Forwards the job manager's failure with its own hard or soft flag and exception, so
        /// subscribers see one event source.
        /// </summary>
        void JobManagerFailed(object sender, FailedEventArgs e)
        {
            OnFailed(e.HardOrSoft, e.Exception);
        }

        /// <summary>
        /// Opens two hosts on endpoints read from settings, both using the same certificate serial
        /// number. The agent host exposes the job manager's file system callbacks and checks agent
        /// credentials. The notificator host exposes the data service and checks user credentials.
        /// </summary>
        public void RunHostsAsNonDuplex()
        {
            _serviceProvider = new ServiceProvider();
            // The validator gets this builder so it can decrypt agent passwords with the shared
            // synthesizer.
            _serviceProvider.Service(Properties.Settings.Default.agentManagerService, _jobManager.fileSystemCallBacks,
                new AgentManagerUsernamePasswordValidator(this),
                Properties.Settings.Default.CertificationSerialNumber, long.MaxValue, long.MaxValue);
            // The query manager provider is given the agent manager, synthesizer and authorization
            // manager, so queries made through the data service go through the same components as
            // the rest of the builder.
            _dataService = new DataService.DataService(new DataServiceQueryManagerProvider(_agentManager,
                _dataToBusinessSynthesizer, _authorizationManager));
            // Hooked up before the data service is hosted, so a client that connects as soon as
            // the host opens still reaches the notificator.
            _dataService.ClientConnected += _backupServiceNotificator.OnClientConnected;
            _serviceProvider.Service(Properties.Settings.Default.hostAddressOfNotificator,
                _dataService,
                new BackupServiceUsernamePasswordValidator(), Properties.Settings.Default.CertificationSerialNumber,
                long.MaxValue, long.MaxValue);
        }

        /// <summary>
        /// Stops the job manager before the schedule manager that wraps it, then closes the hosts
        /// and notifier, then the data service. Setting _disposed lets the polling loop exit after
        /// its current sleep, up to about 10 seconds later. Disposing the license singleton last
        /// ends license checking only after the services are down.
        /// </summary>
        public void Dispose()
        {
            if (_jobManager != null)
                _jobManager.Dispose();
            if (_scheduleManager != null)
                _scheduleManager.Dispose();
            if (_serviceProvider != null)
                _serviceProvider.Dispose();
            if (_backupServiceNotificator != null)
                _backupServiceNotificator.Dispose();
            if (_dataService != null)
                _dataService.Dispose();
            _disposed = true;
            LicenseManager.Instance.Dispose();
        }

        /// <summary>
        /// Checks users against the User table: the stored password is decrypted and compared with
        /// the supplied one by exact, case-sensitive equality. Single throws
        /// InvalidOperationException when no user, or more than one user, has the name, so an
        /// unknown name fails with that exception rather than the authentication message.
        /// </summary>
        public class BackupServiceUsernamePasswordValidator : UserNamePasswordValidator
        {
            /// <summary>
            /// Keyed by user name; each validation writes the decrypted value for that name,
            /// overwriting any earlier entry.
            /// </summary>
            private readonly System.Collections.Generic.Dictionary<string, string> _dictionary =
                new System.Collections.Generic.Dictionary<string, string>();

            public override void Validate(string userName, string password)
            {
                // Serializes concurrent validations on this instance, which also keeps writes to
                // the shared Dictionary from overlapping, since that type is not safe for
                // concurrent writes.
                lock (this)
                {
                    // Each call opens its own context on the connection string from settings, and
                    // the using block releases it whether or not validation throws.
                    using (
                        var context = new BackupSolutionEntities(new EntityConnection(Properties.Settings.Default.connectionString)))
                    {
                        // The decryptor here is created with a null synthesizer, unlike the agent
                        // validator, which uses the builder's shared one.
                        var res =
                            DataSecurityAware.createInstance(null)
                                .DecryptString(
                                    context.User.Single(o => o.UserName == userName).UserPassword);
                        _dictionary[userName] = res;
                        if (res != password)
                            throw new Exception("Authentication failed");
                    }
                }
            }
        }

        /// <summary>
        /// Checks agents by AgentName against the decrypted AgentServiceHostPassword.
        /// SingleOrDefault yields null for no match but still throws if two agents share the name.
        /// </summary>
        public class AgentManagerUsernamePasswordValidator : UserNamePasswordValidator
        {
            /// <summary>
            /// Held only to reach the builder's private synthesizer, which a nested class may read,
            /// when creating the decryptor.
            /// </summary>
            private readonly BackupServiceBuilder _backupServiceBuilder;

            public override void Validate(string userName, string password)
            {
                using (var context = new BackupSolutionEntities(new EntityConnection(Properties.Settings.Default.connectionString)))
                {
                    var agent = context.Agent.SingleOrDefault(o => o.AgentName == userName);
                    // Stays empty when the agent is unknown. The agent == null test comes first in
                    // the check below, so an unknown agent with an empty supplied password still
                    // fails instead of matching the empty string.
                    string pass = "";
                    if (agent != null)
                        pass =
                            DataSecurityAware.createInstance(_backupServiceBuilder._dataToBusinessSynthesizer)
                                .DecryptString(
                                    agent.AgentServiceHostPassword);
                    // One generic message covers both an unknown agent and a wrong password, so
                    // the two cases look the same to the client.
                    if (agent == null || pass != password)
                        throw new Exception("authentication failed");
                }
            }

            /// <summary>
            /// Receives the builder that created it in RunHostsAsNonDuplex, so decryption uses the
            /// same synthesizer as the rest of the service.
            /// </summary>
            public AgentManagerUsernamePasswordValidator(BackupServiceBuilder backupServiceBuilder)
            {
                _backupServiceBuilder = backupServiceBuilder;
            }
        }
    }
}
