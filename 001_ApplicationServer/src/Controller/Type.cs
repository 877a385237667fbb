namespace ApplicationServer.Controller
{
    /// <summary>
    /// Request kinds; the name Type shadows System.Type for unqualified uses in this namespace.
    /// </summary>
    enum Type
    {
        Backup,
        Restore
    }
}
