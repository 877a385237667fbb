/*
 * Lists the metadata value kinds, each carrying a readable display label through
 * EnumDisplayAttribute.
 */
using BackupSolutionSharedLib;
using System;

namespace EmbededFileSystemHsmClient.MetaData
{
    enum MetaDataType
    {
        [EnumDisplayAttribute("Number")]
        @int = 0,

        [EnumDisplayAttribute("String")]
        @string = 1,

        [EnumDisplayAttribute("DateTime")]
        datetime = 2,

        /// <summary>
        /// Numbering skips 3 and 4 here, so this kind is 5.
        /// </summary>
        [EnumDisplayAttribute("Multi Line String")]
        NText = 5,
    }
}
