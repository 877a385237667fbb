/*
 * Lists metadata value types, each labelled for display through EnumDisplay.
 */
using BackupSolutionSharedLib;
using System;

namespace HSMControlApplication.MetaData
{
    internal enum MetaDataType
    {
        [EnumDisplay( "Number" )]
        @int = 0,
        [EnumDisplay("String")]
        @string = 1,
        [EnumDisplay("DateTime")]
        datetime = 2,
        /// <summary>
        /// NText is numbered 5, leaving 3 and 4 unused.
        /// </summary>
        [EnumDisplay("Multi Line String")]
        NText = 5,
    }
}
