using System;
using System.ComponentModel;
using System.Data.Entity.Core.EntityClient;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace TelveNex
{
    #region 上下文
    
    /// <summary>
    /// 没有元数据文档可用。
    /// </summary>
    public class DataMigrationEntities : ObjectContext
    {
        #region 构造函数
    
        /// <summary>
        /// 初始化 DataMigrationEntities 对象的新实例。
        /// </summary>
        public DataMigrationEntities()
            : base("name=DataMigrationEntities", "DataMigrationEntities")
        {
            this.ContextOptions.LazyLoadingEnabled = true;
        }
    
        /// <summary>
        /// 初始化 DataMigrationEntities 对象的新实例。
        /// </summary>
        public DataMigrationEntities(string connectionString)
            : base(connectionString, "DataMigrationEntities")
        {
            this.ContextOptions.LazyLoadingEnabled = true;
        }
    
        /// <summary>
        /// 初始化 DataMigrationEntities 对象的新实例。
        /// </summary>
        public DataMigrationEntities(EntityConnection connection)
            : base(connection, "DataMigrationEntities")
        {
            this.ContextOptions.LazyLoadingEnabled = true;
        }

        #endregion

        #region ObjectSet 属性
    
        /// <summary>
        /// 没有元数据文档可用。
        /// </summary>
        public ObjectSet<Tape_FilesArchive> Tape_FilesArchive
        {
            get
            {
                if ((_Tape_FilesArchive == null))
                {
                    _Tape_FilesArchive = base.CreateObjectSet<Tape_FilesArchive>("Tape_FilesArchive");
                }
                return _Tape_FilesArchive;
            }
        }
        private ObjectSet<Tape_FilesArchive> _Tape_FilesArchive;
    
        /// <summary>
        /// 没有元数据文档可用。
        /// </summary>
        public ObjectSet<Tape_Media> Tape_Media
        {
            get
            {
                if ((_Tape_Media == null))
                {
                    _Tape_Media = base.CreateObjectSet<Tape_Media>("Tape_Media");
                }
                return _Tape_Media;
            }
        }
        private ObjectSet<Tape_Media> _Tape_Media;

        #endregion

        #region AddTo 方法
    
        /// <summary>
        /// Tape_FilesArchive 对象集的已弃用的方法。请考虑改为使用 .Add()。
        /// </summary>
        public void AddToTape_FilesArchive(Tape_FilesArchive tape_FilesArchive)
        {
            base.AddObject("Tape_FilesArchive", tape_FilesArchive);
        }

        /// <summary>
        /// Tape_Media 对象集的已弃用的方法。请考虑改为使用 .Add()。
        /// </summary>
        public void AddToTape_Media(Tape_Media tape_Media)
        {
            base.AddObject("Tape_Media", tape_Media);
        }

        #endregion

    }

    #endregion

    #region 实体

    /// <summary>
    /// 没有元数据文档可用。
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="DataMigrationModel", Name="Tape_FilesArchive")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public class Tape_FilesArchive : EntityObject
    {
        #region 工厂方法
    
        /// <summary>
        /// 创建新的 Tape_FilesArchive 对象。
        /// </summary>
        /// <param name="fileID">FileID 属性的初始值。</param>
        /// <param name="fileName">FileName 属性的初始值。</param>
        /// <param name="firstBlock">FirstBlock 属性的初始值。</param>
        /// <param name="blockSize">BlockSize 属性的初始值。</param>
        /// <param name="mediaID">MediaID 属性的初始值。</param>
        /// <param name="endBlock">EndBlock 属性的初始值。</param>
        /// <param name="migratingPhase">MigratingPhase 属性的初始值。</param>
        public static Tape_FilesArchive CreateTape_FilesArchive(global::System.Guid fileID, global::System.String fileName, global::System.Int64 firstBlock, global::System.Int64 blockSize, global::System.Guid mediaID, global::System.Int64 endBlock, global::System.Int32 migratingPhase)
        {
            Tape_FilesArchive tape_FilesArchive = new Tape_FilesArchive();
            tape_FilesArchive.FileID = fileID;
            tape_FilesArchive.FileName = fileName;
            tape_FilesArchive.FirstBlock = firstBlock;
            tape_FilesArchive.BlockSize = blockSize;
            tape_FilesArchive.MediaID = mediaID;
            tape_FilesArchive.EndBlock = endBlock;
            tape_FilesArchive.MigratingPhase = migratingPhase;
            return tape_FilesArchive;
        }

        #endregion

        #region 基元属性
    
        /// <summary>
        /// 没有元数据文档可用。
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Guid FileID
        {
            get
            {
                return _FileID;
            }
            set
            {
                if (_FileID != value)
                {
                    ReportPropertyChanging("FileID");
                    _FileID = StructuralObject.SetValidValue(value, "FileID");
                    ReportPropertyChanged("FileID");
                }
            }
        }
        private global::System.Guid _FileID;
    
        /// <summary>
        /// 没有元数据文档可用。
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.String FileName
        {
            get
            {
                return _FileName;
            }
            set
            {
                ReportPropertyChanging("FileName");
                _FileName = StructuralObject.SetValidValue(value, false, "FileName");
                ReportPropertyChanged("FileName");
            }
        }
        private global::System.String _FileName;
    
        /// <summary>
        /// 没有元数据文档可用。
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String PrevAddress
        {
            get
            {
                return _PrevAddress;
            }
            set
            {
                ReportPropertyChanging("PrevAddress");
                _PrevAddress = StructuralObject.SetValidValue(value, true, "PrevAddress");
                ReportPropertyChanged("PrevAddress");
            }
        }
        private global::System.String _PrevAddress;
    
        /// <summary>
        /// 没有元数据文档可用。
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<global::System.Int64> FileSize
        {
            get
            {
                return _FileSize;
            }
            set
            {
                ReportPropertyChanging("FileSize");
                _FileSize = StructuralObject.SetValidValue(value, "FileSize");
                ReportPropertyChanged("FileSize");
            }
        }
        private Nullable<global::System.Int64> _FileSize;
    
        /// <summary>
        /// 没有元数据文档可用。
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int64 FirstBlock
        {
            get
            {
                return _FirstBlock;
            }
            set
            {
                ReportPropertyChanging("FirstBlock");
                _FirstBlock = StructuralObject.SetValidValue(value, "FirstBlock");
                ReportPropertyChanged("FirstBlock");
            }
        }
        private global::System.Int64 _FirstBlock;
    
        /// <summary>
        /// 没有元数据文档可用。
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int64 BlockSize
        {
            get
            {
                return _BlockSize;
            }
            set
            {
                ReportPropertyChanging("BlockSize");
                _BlockSize = StructuralObject.SetValidValue(value, "BlockSize");
                ReportPropertyChanged("BlockSize");
            }
        }
        private global::System.Int64 _BlockSize;
    
        /// <summary>
        /// 没有元数据文档可用。
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Guid MediaID
        {
            get
            {
                return _MediaID;
            }
            set
            {
                ReportPropertyChanging("MediaID");
                _MediaID = StructuralObject.SetValidValue(value, "MediaID");
                ReportPropertyChanged("MediaID");
            }
        }
        private global::System.Guid _MediaID;
    
        /// <summary>
        /// 没有元数据文档可用。
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int64 EndBlock
        {
            get
            {
                return _EndBlock;
            }
            set
            {
                ReportPropertyChanging("EndBlock");
                _EndBlock = StructuralObject.SetValidValue(value, "EndBlock");
                ReportPropertyChanged("EndBlock");
            }
        }
        private global::System.Int64 _EndBlock;
    
        /// <summary>
        /// 没有元数据文档可用。
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int32 MigratingPhase
        {
            get
            {
                return _MigratingPhase;
            }
            set
            {
                ReportPropertyChanging("MigratingPhase");
                _MigratingPhase = StructuralObject.SetValidValue(value, "MigratingPhase");
                ReportPropertyChanged("MigratingPhase");
            }
        }
        private global::System.Int32 _MigratingPhase;
    
        /// <summary>
        /// 没有元数据文档可用。
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String Title
        {
            get
            {
                return _Title;
            }
            set
            {
                ReportPropertyChanging("Title");
                _Title = StructuralObject.SetValidValue(value, true, "Title");
                ReportPropertyChanged("Title");
            }
        }
        private global::System.String _Title;
    
        /// <summary>
        /// 没有元数据文档可用。
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String Keyword
        {
            get
            {
                return _Keyword;
            }
            set
            {
                ReportPropertyChanging("Keyword");
                _Keyword = StructuralObject.SetValidValue(value, true, "Keyword");
                ReportPropertyChanged("Keyword");
            }
        }
        private global::System.String _Keyword;
    
        /// <summary>
        /// 没有元数据文档可用。
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String Description
        {
            get
            {
                return _Description;
            }
            set
            {
                ReportPropertyChanging("Description");
                _Description = StructuralObject.SetValidValue(value, true, "Description");
                ReportPropertyChanged("Description");
            }
        }
        private global::System.String _Description;
    
        /// <summary>
        /// 没有元数据文档可用。
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String Comment
        {
            get
            {
                return _Comment;
            }
            set
            {
                ReportPropertyChanging("Comment");
                _Comment = StructuralObject.SetValidValue(value, true, "Comment");
                ReportPropertyChanged("Comment");
            }
        }
        private global::System.String _Comment;

        #endregion

    
        #region 导航属性
    
        /// <summary>
        /// 没有元数据文档可用。
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("DataMigrationModel", "FK_Tape_FilesArchive_Tape_Media", "Tape_Media")]
        public Tape_Media Tape_Media
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Tape_Media>("DataMigrationModel.FK_Tape_FilesArchive_Tape_Media", "Tape_Media").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Tape_Media>("DataMigrationModel.FK_Tape_FilesArchive_Tape_Media", "Tape_Media").Value = value;
            }
        }
        /// <summary>
        /// 没有元数据文档可用。
        /// </summary>
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<Tape_Media> Tape_MediaReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Tape_Media>("DataMigrationModel.FK_Tape_FilesArchive_Tape_Media", "Tape_Media");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<Tape_Media>("DataMigrationModel.FK_Tape_FilesArchive_Tape_Media", "Tape_Media", value);
                }
            }
        }

        #endregion

    }
    
    /// <summary>
    /// 没有元数据文档可用。
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="DataMigrationModel", Name="Tape_Media")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public class Tape_Media : EntityObject
    {
        #region 工厂方法
    
        /// <summary>
        /// 创建新的 Tape_Media 对象。
        /// </summary>
        /// <param name="mediaID">MediaID 属性的初始值。</param>
        /// <param name="mediaName">MediaName 属性的初始值。</param>
        /// <param name="reachToEnd">ReachToEnd 属性的初始值。</param>
        /// <param name="lastBlock">LastBlock 属性的初始值。</param>
        public static Tape_Media CreateTape_Media(global::System.Guid mediaID, global::System.String mediaName, global::System.Boolean reachToEnd, global::System.Int64 lastBlock)
        {
            Tape_Media tape_Media = new Tape_Media();
            tape_Media.MediaID = mediaID;
            tape_Media.MediaName = mediaName;
            tape_Media.ReachToEnd = reachToEnd;
            tape_Media.LastBlock = lastBlock;
            return tape_Media;
        }

        #endregion

        #region 基元属性
    
        /// <summary>
        /// 没有元数据文档可用。
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Guid MediaID
        {
            get
            {
                return _MediaID;
            }
            set
            {
                if (_MediaID != value)
                {
                    ReportPropertyChanging("MediaID");
                    _MediaID = StructuralObject.SetValidValue(value, "MediaID");
                    ReportPropertyChanged("MediaID");
                }
            }
        }
        private global::System.Guid _MediaID;
    
        /// <summary>
        /// 没有元数据文档可用。
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.String MediaName
        {
            get
            {
                return _MediaName;
            }
            set
            {
                ReportPropertyChanging("MediaName");
                _MediaName = StructuralObject.SetValidValue(value, false, "MediaName");
                ReportPropertyChanged("MediaName");
            }
        }
        private global::System.String _MediaName;
    
        /// <summary>
        /// 没有元数据文档可用。
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Boolean ReachToEnd
        {
            get
            {
                return _ReachToEnd;
            }
            set
            {
                ReportPropertyChanging("ReachToEnd");
                _ReachToEnd = StructuralObject.SetValidValue(value, "ReachToEnd");
                ReportPropertyChanged("ReachToEnd");
            }
        }
        private global::System.Boolean _ReachToEnd;
    
        /// <summary>
        /// 没有元数据文档可用。
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int64 LastBlock
        {
            get
            {
                return _LastBlock;
            }
            set
            {
                ReportPropertyChanging("LastBlock");
                _LastBlock = StructuralObject.SetValidValue(value, "LastBlock");
                ReportPropertyChanged("LastBlock");
            }
        }
        private global::System.Int64 _LastBlock;

        #endregion

    
        #region 导航属性
    
        /// <summary>
        /// 没有元数据文档可用。
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("DataMigrationModel", "FK_Tape_FilesArchive_Tape_Media", "Tape_FilesArchive")]
        public EntityCollection<Tape_FilesArchive> Tape_FilesArchive
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Tape_FilesArchive>("DataMigrationModel.FK_Tape_FilesArchive_Tape_Media", "Tape_FilesArchive");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Tape_FilesArchive>("DataMigrationModel.FK_Tape_FilesArchive_Tape_Media", "Tape_FilesArchive", value);
                }
            }
        }

        #endregion

    }

    #endregion

    
}
