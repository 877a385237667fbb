using System;
using System.Linq;

namespace TapeServer
{
    /// <summary>
    /// A plain property bag. Nothing in this class checks the ranges its comments describe.
    /// </summary>
    public class DeviceConfigModePage
    {
        
        /// <summary>
        /// true - logical units implementing this mode page shall determine the required format
        /// when a write command is received. determination does not cause current position to change.
        /// 
        /// false - logical units implementing this mode page shall always use active paritions as
        /// required format when a write command is received.
        /// </summary>
        public bool  ChangeActiveFormat { get; set; }

        /// <summary>
        /// this may only be Zero or One this is the format that always is used 
        /// when a write command is received and ChangeActiveFormat is false.
        /// if in this mode we write to a partition with the wrong format we will get an error
        /// </summary>
        public byte  ActiveFormat { get; set; }

        /// <summary>
        /// from 0 - 100% this is how close the buffer will get to being full before starting
        /// to write to tape, avoids backg
        /// </summary>
        public byte WriteObjectBufferFullRatio { get; set; }

        /// <summary>
        /// how close to empty the buffer has to get before we start readign from tape.
        /// </summary>
        public byte ReadObjectBufferEmptyRatio { get; set; }

        /// <summary>
        /// this causes writingt to be delayed so the buffer can fill up more befor writing.
        /// </summary>
        public Int16 WriteDelayTime { get; set; }

        /// <summary>
        /// not sure what this does but the dev spec says "required"
        /// </summary>
        public bool  ObjectBufferRecovery { get; set; }

        /// <summary>
        /// If unset we wont get UseOfPrHibitedError when attemoting to use
        /// vendor specific commands. we dont want object addresses
        /// </summary>
        public bool  LogicalObjectIdentifiersSupported { get; set; }

        /// <summary>
        /// From specs 
        /// if 1 switches to nominal (385-361 in mode page extension), else nominal when not changing
        /// speed, slower at end of tape
        /// </summary>
        public bool  AutomaticVelocityControl { get; set; }

        /// <summary>
        /// from specs 
        /// if BAML set to 1 and we have this quantity of conseative filemartks then block identifiers
        /// and addresses are blocked and EOD is written.
        /// </summary>
        public byte  StopOnConsecutiveFilemarks { get; set; }

        /// <summary>
        /// From the spec
        /// If Recover Object Buffer Order is 1, the buffered objects are recovered in the same order
        /// as written for compatibility with drives that allow out-of-order recovery.
        /// </summary>
        public bool  RecoverObjectBufferOrder { get; set; }

        /// <summary>
        ///  from specs
        /// If Report Early Warning is 1, status information is reported as each object enters the partition early-warning area.
        /// If Report Early Warning is 0, status information is not reported.
        /// If Report Early Warning is 0, the device server shall retry the command until the command is successful.
        /// an EARLY WARNING DETECTED condition is reported as CHECK CONDITION status
        /// with the sense key set to NO SENSE.
        /// This control applies for write (includes SyncEarlyWarning),  FORMAT MEDIUM, SET
        /// CAPACITY, and CHANGE PARTITION commands.
        /// </summary>
        public bool  ReportEarlyWarning { get; set; }

        /// <summary>
        /// from spec 
        /// if set early warning messages are synchronous - this is required
        /// </summary>
        public bool  SyncEarlyWarning { get; set; }

        /// <summary>
        /// From spec if true drive always writes an EOD automatically
        /// if set to false only at the discretion of the drive
        /// </summary>
        public bool  EnableEODGeneration { get; set; }

        /// <summary>
        /// From spec must not be 0, we are using the EOD mark type. bit position 0 will define either an 
        /// EOD mark (a value of 1) or the end of valid data preamble position (a value of 0).
        /// </summary>
        public byte  EODDefined { get; set; }

        /// <summary>
        /// From the spec the software write protect function prevents the drive from writing to a specified
        /// partition by either of the following two modes:
        /// associated WP -> acts just like PermanentWriteProtection mode 
        /// persistent WP -> persists a lifetime of the mounted tape cartriage EOD, is set by the host.
        ///
        /// if  SoftwareWriteProtection is true neither mode is used
        ///
        /// NOT USED
        /// </summary>
        public bool  SoftwareWriteProtection { get; set; }

        /// <summary>
        /// From the spec if we can change to logical or physical address mode - always true
        /// </summary>
        public bool  BlockAddressModeLock { get; set; }

        /// <summary>
        /// from the spec if false we are running in platical address mode, if true logical
        /// so we set this to false
        /// </summary>
        public bool  BlockAddressMode { get; set; }

        
        /// <summary>
        /// From spec 
        /// This specifies the size in bytes of the OOBL ( out of band label) at the logical end of partition w are storing in TapeA/B
        /// the OOBL is never written to tape but it is before the EWEOM, currently this 90% * 4GB. If this
        ///  is less than SREW (200%)we must implement a SREW/Read only mode with no ability to write to tape.
        ///  Currently we use the default 90% so we dont set this value.
        /// </summary>
        public byte  ObjectBufferSizeAtEarlyWarning { get; set; }

        /// <summary>
        /// I think he field is only relevant after a unit attention organizing buffer space.
        /// no OCL command so we cant write to it.
        /// </summary> 
        public byte  SelectDataCompressionAlgorithm { get; set; }

        /// <summary>
        /// From the spec
        /// This field specifies the source of authorization information for the read operation:
        /// 00b authorization is as defined by the other parameters
        /// 01b A valid prevent overwrite key is required to read. The drive shall barcode label
        /// to verifythis.
        /// 10b may be used in a priveliged mode
        /// 11b /reserved
        ///
        /// This field is to be ignore  if the proveent overwrite key functionality is not supported
        /// </summary>
        public byte  WormTampleReadEnable { get; set; }

        public bool  OnlyIfReserved { get; set; }
        public byte  RewindOnReset { get; set; }
        
        /// <summary>
        /// As per OP-dp0702262 should always be 0 because we will never use software protection
        /// </summary>
        public bool  AssociatedWriteProtection { get; set; }
        /// <summary>
        /// Is the partition write protected can only be toggled by writing to the TOCVES
        /// </summary>
        public bool PersistentWriteProtection { get; set; }

        /// <summary>
        /// not used.
        /// </summary>
        public bool PermanentWriteProtection { get; set; }
    }
}
