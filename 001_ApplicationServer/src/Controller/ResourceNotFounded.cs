/*
 * Exception for a missing resource; its Id is set after construction, since the constructor leaves
 * it at 0.
 */
using System;

namespace ApplicationServer.Controller
{
    class ResourceNotFounded : Exception
    {
        public ResourceNotFounded()
            : base("ResourceNotFinded")
        {
        }

        public long Id
        {
            get; set;
        }
    }
}
