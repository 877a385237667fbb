using System.Data.Entity.Core.Objects;
using DataToBusinessSynthesizer;

namespace QueryManagerCacheAndNotification
{
    /// <summary>
    /// What the clients (009) call beside the server's members: adding through the base type, the
    /// save they call SaveChanges1, refreshing one entity, and the context's after-save events.
    /// </summary>
    public abstract partial class BaseQueryManager
    {
        /// <summary>Adds the entity to the context that the manager's queries run on.</summary>
        public void Add(object addedObject)
        {
            var context = ContextForQuery();
            context.AddObject(EntitySetName(context, addedObject), addedObject);
        }
    }

    public partial class QueryManager
    {
        public event DataToBusinessAddDelegate entityAdded
        {
            add { _context.entityAdded += value; }
            remove { _context.entityAdded -= value; }
        }

        public event DataToBusinessChangeDelegate entityChanged
        {
            add { _context.entityChanged += value; }
            remove { _context.entityChanged -= value; }
        }

        public event DataToBusinessDeleteDelegate entityDeleted
        {
            add { _context.entityDeleted += value; }
            remove { _context.entityDeleted -= value; }
        }

        /// <summary>
        /// The save, then the after-save events that the context holds back (its callers set
        /// DontSendNotify and handle these events themselves).
        /// </summary>
        public int SaveChanges1()
        {
            int saved = SaveChanges();
            SendNotifyNow();
            return saved;
        }

        public void Refresh(RefreshMode refreshMode, object entity)
        {
            _context.Refresh(refreshMode, entity);
        }
    }
}
