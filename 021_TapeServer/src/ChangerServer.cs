/*
 * Drives a SCSI medium changer to mount a tape identified by its barcode into a drive the caller
 * names by device identifier. The constructor opens the changer device and wraps the handle in
 * SCSIIo, which all later commands share. mountTapeByBarcode reads element status once to find the
 * tape and a matching drive. If the drive holds another tape, it first moves that tape to the
 * first empty slot and polls until the slot shows full. It then moves the wanted tape into the
 * drive and polls until the drive reports it. Each move is followed by a fresh status read, since
 * the earlier snapshot goes stale while the robot works.
 */
using Microsoft.Win32.SafeHandles;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using TapeServer.ScsiCommands;

namespace TapeServer
{
    /// <summary>
    /// Owns one open changer handle; every method issues its SCSI commands through the same SCSIIo
    /// instance.
    /// </summary>
    public class ChangerServer
    {
        [DllImport("kernel32.dll", EntryPoint = "CreateFile", SetLastError = true)]
        private static extern SafeFileHandle CreateFile(string lpFileName, uint dwDesiredAccess,
         uint dwShareMode, IntPtr lpSecurityAttributes, uint dwCreationDisposition,
         uint dwFlagsAndAttributes, IntPtr hTemplateFile);

        const uint GENERIC_READ = 0x80000000;
        const uint GENERIC_WRITE = 0x40000000;
        const uint OPEN_EXISTING = 3;

        /// <summary>
        /// Kept open for the object's lifetime; scsiIo holds the same handle.
        /// </summary>
        SafeFileHandle fh;
        SCSIIo scsiIo;
        public ChangerServer(string address)
        {
            // Share mode 0 asks for exclusive access, so any other open of the same device fails
            // while this object holds it.
            fh = CreateFile(address,
                GENERIC_READ | GENERIC_WRITE, 0, IntPtr.Zero, OPEN_EXISTING, 0, IntPtr.Zero);
            scsiIo = new SCSIIo(fh);
            if (fh.IsInvalid)
                throw new Exception("Invalid IO handle for changer");
        }

        public DeviceIdentificationVpdPage getDeviceIdentificationVpdPage()
        {
            Inquiry inq = new Inquiry();
            // Requests vital product data page 0x83 (device identification) with room for up to
            // 255 bytes.
            inq.allocationLength = 0xFF;
            inq.evpd = true;
            inq.pageCode = 0x83;
            return inq.getDeviceIdentificationVpdPage(scsiIo);
        }

        public ElementStatusData getElementStatusData()
        {
            ReadElementStatus res = new ReadElementStatus();
            // Asks for all element types starting at address 0, with volume tags (barcodes) and
            // device identifiers included, capped at 60 elements in an 8 KiB buffer; elements past
            // the 60th are not reported.
            res.allocationLength = 8 * 1024;
            res.CurData = false;
            res.Dvcid = true;
            res.elementTypeCode = ElementTypeCode.all;
            res.numberOfElements = 60;
            res.startingElementAddress[0] = 0;
            res.startingElementAddress[1] = 0;
            res.VolTag = true;
            return res.getElementStatusData(scsiIo);
        }

        /// this function mounts tape by the barcode
        public int mountTapeByBarcode(byte[] barcode, List<byte[]> identities)
        {
            // Serializes mounts on this object, because each one reads element state and then
            // moves media on the strength of it.
            lock (this)
            {
                ElementStatusData elementStatusData = getElementStatusData();

                ScsiCommands.DataTransferElementDescriptor dtd = null;
                ScsiCommands.BaseElementDescriptor barcodeHolder = null;

                //find the location of the tape
                foreach (BaseElementDescriptor desc in
                    (from o in elementStatusData.pages
                     where o != null
                     where (o.elementTypeCode == ElementTypeCode.all
                     || o.elementTypeCode == ElementTypeCode.dataTransferElement
                     || o.elementTypeCode == ElementTypeCode.importExportElement
                     || o.elementTypeCode == ElementTypeCode.mediumTransportElement
                     || o.elementTypeCode == ElementTypeCode.storageElement)
                     select o.elementDescriptors).SelectMany(o => o))
                {
                    // Set when any byte differs, so a match means the first barcode.Length bytes
                    // of the volume tag equal the barcode. A 6-byte barcode matches a longer tag
                    // that starts with those 6 bytes.
                    bool responseForBarcode = false;
                    for (int i = 0; i < barcode.Length; i++)
                    {
                        if (desc.primaryVolumeTagInformation[i] != barcode[i])
                            responseForBarcode = true;
                    }
                    if (!responseForBarcode)
                    {
                        barcodeHolder = desc;
                        break;
                    }
                }

                // Every page type is searched, drives included, so a tape already sitting in a
                // drive is found there too.
                if (barcodeHolder == null)
                {
                    throw new ChangerTapeExistanceException("tape isnt here");
                }

                //find the drive
                foreach (BaseElementDescriptor desc in
                    (from o in elementStatusData.pages
                     where o != null
                     where o.elementTypeCode == ElementTypeCode.dataTransferElement
                     select o.elementDescriptors).SelectMany(o => o)
                    .Where(o => o.designationDescriptor.designatorType ==DesignatorTypeEnum.VendorSpecific
                    || o.designationDescriptor.designatorType == DesignatorTypeEnum.T10VendorIdentification))
                {
                    // A drive qualifies only when its designator bytes equal one of the given
                    // identities exactly; the first such drive is used.
                    if (identities.Any(o =>
                    o.SequenceEqual(desc.designationDescriptor.designator.data)))
                    {
                        //we found a drive which the server controls
                        dtd = (DataTransferElementDescriptor)desc;
                        break;
                    }
                }

                if (dtd == null)
                {
                    throw new Exception("changer server have no access to  tape server ");
                }
                // Reference equality: when the tape was found in the chosen drive itself, nothing
                // moves and the method returns 0.
                if (barcodeHolder != dtd)
                {
                    //put the tape in the drive
                    Move move;
                    int i = 0;
                    // The chosen drive holds a different tape; it goes to the first empty
                    // import/export or storage element. First throws if no such element is empty.
                    if (dtd.full)
                    {
                        //eject the tape

                        move = new Move();
                        var temp = (from o in (from o in elementStatusData.pages
                                               where o != null
                                               where o.elementTypeCode == ElementTypeCode.importExportElement
                                               || o.elementTypeCode == ElementTypeCode.storageElement
                                               select o.elementDescriptors).SelectMany(o => o)
                                    where o.full == false
                                    select o).First();
                        move.sourceAddress = dtd.elementAddress;
                        move.destinationAddress = temp.elementAddress;
                        move.doMove(scsiIo);
                        // Polls up to 35 times, 2 seconds apart (about 70 seconds), until the
                        // destination slot reports full.
                        for (i = 0; i < 35; i++)
                        {
                            // the eject might take some time 
                            //using elementStatusData can get stale , so re-read it
                            elementStatusData = getElementStatusData();
                            //do the checks again 
                            if ((from o in (from o in elementStatusData.pages
                                            where o != null
                                            where o.elementTypeCode == ElementTypeCode.importExportElement
                                            || o.elementTypeCode == ElementTypeCode.storageElement
                                            select o.elementDescriptors).SelectMany(o => o)
                                 where o.elementAddress[0] == temp.elementAddress[0] && o.elementAddress[1] == temp.elementAddress[1]
                                 select o).First().full)
                                break;
                            System.Threading.Thread.Sleep(2000);
                        }
                        // i reaches 35 only when every poll failed.
                        if (i == 35)
                        {
                            throw new Exception("error in geting info or moving");
                        }

                    }

                    // Source and destination are element addresses taken from the status data.
                    move = new Move();
                    move.destinationAddress = dtd.elementAddress;
                    move.sourceAddress = barcodeHolder.elementAddress;

                    move.doMove(scsiIo);

                    // i advances only on a failed poll, so a break on success leaves it below 35;
                    // up to 35 polls, 1 second apart.
                    for (i = 0; i < 35;)
                    {
                        elementStatusData = getElementStatusData();
                        // Looks up the drive by its two-byte element address in the fresh status
                        // data rather than trusting the old descriptor.
                        BaseElementDescriptor desc = (from o in (from o in elementStatusData.pages
                                                                 where o != null
                                                                 where o.elementTypeCode == ElementTypeCode.dataTransferElement
                                                                 select o.elementDescriptors).SelectMany(o => o)
                                                      where o.elementAddress[0] == move.destinationAddress[0] && o.elementAddress[1] == move.destinationAddress[1]
                                                      select o).First();
                        // A full drive whose tag does not match the barcode still counts as a
                        // failed poll.
                        if (desc.full)
                        {
                            //double check 
                            bool state = false;
                            for (int j = 0; j < barcode.Length; j++)
                            {
                                if (desc.primaryVolumeTagInformation[j] != barcode[j])
                                    state = true;
                            }
                            if (!state)
                                break;
                            i++;
                            System.Threading.Thread.Sleep(1000);
                        }
                        else
                        {
                            i++;
                            System.Threading.Thread.Sleep(1000);
                        }
                    }
                    if (i == 35)
                    {
                        throw new Exception("error in geting info or moving");
                    }
                }
                // Success always returns 0; every failure is reported by an exception.
                return 0;
            }
        }

        /// <summary>
        /// Two descriptors are equal when their lengths and their first designatorLength designator
        /// bytes match. GetHashCode returns 0 for every descriptor, so hashed collections put all
        /// of them in one bucket and fall back to Equals.
        /// </summary>
        private class DesignationDescriptorComparer : IEqualityComparer<DesignationDescriptor>
        {
            public bool Equals(DesignationDescriptor x, DesignationDescriptor y)
            {
                if (x.designatorLength != y.designatorLength)
                    return false;
                for (int i = 0; i < x.designatorLength; i++)
                {
                    if (x.designator.data[i] != y.designator.data[i])
                        return false;
                }
                return true;
            }

            public int GetHashCode(DesignationDescriptor obj)
            {
                return 0;
            }
        }
    }
}
