/*
 * Handler signature for removing a filter node, which is identified to listeners by its Guid.
 */
#region

using System;

#endregion

namespace GALROVEL.FilterEditor
{
    public delegate void RemovedFilterNode(object sender, Guid guid);
}
