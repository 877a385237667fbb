using System.Data.Entity.Core.Objects.DataClasses;

// The entity classes are mapped by their Edm attributes (ArchiveDBModel, RadioArchiveModel); the models have no associations.
[assembly: EdmSchema]
