/*
 * Holds a snapshot of the application's view settings in a shape XmlSerializer can write and read
 * back: three lists of tab navigation entries, flags for which panels are shown, a file system
 * job, and several job options. Every member is a public auto-property marked XmlElement.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace HSMControlApplication
{
    [Serializable]
    public class ViewState
    {
        /// <summary>
        /// Creating all three lists here means a new instance, or one read from XML without those
        /// elements, holds empty lists rather than null.
        /// </summary>
        public ViewState()
        {
            TabPageControlBackWardNavigationInfos = new List<TabPageControlBackWardNavigationInfo>();
            TabPageControlBackWardNavigationInfosLeftTabs = new List<TabPageControlBackWardNavigationInfo>();
            TabPageControlBackWardNavigationInfosRightTabs = new List<TabPageControlBackWardNavigationInfo>();
        }

        /// <summary>
        /// Marked XmlElement on a list, each entry is written as a repeated element with no
        /// wrapping element.
        /// </summary>
        [XmlElement]
        public List<TabPageControlBackWardNavigationInfo> TabPageControlBackWardNavigationInfos
        {
            get;
            set;
        }

        [XmlElement]
        public bool ShowBar
        {
            get;
            set;
        }

        [XmlElement]
        public bool ShowFileSystemJobForm
        {
            get;
            set;
        }

        [XmlElement]
        public bool ShowMetaDataForm
        {
            get;
            set;
        }

        [XmlElement]
        public List<TabPageControlBackWardNavigationInfo> TabPageControlBackWardNavigationInfosRightTabs
        {
            get;
            set;
        }

        [XmlElement]
        public List<TabPageControlBackWardNavigationInfo> TabPageControlBackWardNavigationInfosLeftTabs
        {
            get;
            set;
        }

        [XmlElement]
        public FileSystemJob FileSystemJob
        {
            get;
            set;
        }

        /// <summary>
        /// Kept as an int, so the XML stores the raw number rather than a name.
        /// </summary>
        [XmlElement]
        public int ExistanceAction
        {
            get;
            set;
        }

        [XmlElement]
        public int MetadataLevel
        {
            get;
            set;
        }

        [XmlElement]
        public bool RunNow
        {
            get;
            set;
        }

        [XmlElement]
        public bool FillWithInnerHierarchy
        {
            get;
            set;
        }

        /// <summary>
        /// As an enum, this is written to XML by its member name.
        /// </summary>
        [XmlElement]
        public ViewType ShowMode
        {
            get;
            set;
        }
    }
}
