using GALROVEL.FileSystem;
using System.ServiceModel;
using System.Data.Entity.Core.Objects.DataClasses;

namespace ApplicationServer.Data.Archive
{
}
