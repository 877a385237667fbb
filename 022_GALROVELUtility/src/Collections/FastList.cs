namespace GALROVEL.Utility.Collections {
    using System.Collections.Generic;

    /// <summary>
    /// List used by the resource manager for its collections and units.
    /// </summary>
    public class FastList<T> : List<T> {
    }
}
