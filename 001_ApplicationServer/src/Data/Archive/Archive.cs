using GALROVEL.FileSystem;
using System.ServiceModel;
using System.Data.Objects.DataClasses;

namespace ApplicationServer.Data.Archive
{
}
