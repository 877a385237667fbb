/*
 * Represents one Entity Framework row that links a tape to a tape pool. The row is identified by
 * its own key, Tape_TapePoolId, not by the pair of ids it holds. Each scalar setter calls a
 * partial Changing hook, reports the change to the change tracker, stores the value through
 * StructuralObject.SetValidValue, reports completion and then calls a partial Changed hook, in
 * that order. The Tape and TapePool navigation properties keep no fields of their own; they read
 * and write single-valued references held by the RelationshipManager, looked up by association
 * name and end role. DataContract with IsReference=true makes data-contract serialization keep
 * shared object references, so an object reached twice is written once.
 */
using System;
using System.Data.Entity.Core.Objects.DataClasses;
namespace ApplicationServer.Data
{
	/// <summary>
	/// No Metadata Documentation available.
	/// </summary>
	[global::System.Data.Entity.Core.Objects.DataClasses.EdmEntityTypeAttribute(NamespaceName="BackupSolutionModel", Name="Tape_TapePool")]
	[global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
	[global::System.Serializable()]
	public partial class Tape_TapePool : global::System.Data.Entity.Core.Objects.DataClasses.EntityObject
	{
		/// <summary>
		/// No Metadata Documentation available.
		/// </summary>
		public static Tape_TapePool CreateTape_TapePool(long tapeId, long tapePoolId, long tape_TapePoolId)
		{
			// The object initializer runs each public setter, so the two non-key properties raise
			// their change notifications. The key setter stays silent when given 0, because a new
			// object already holds 0: CreateTape_TapePool(5, 2, 0) reports TapeId and TapePoolId
			// but not the key. All three parameters are long, so swapped arguments still compile.
			return new Tape_TapePool() { TapeId = tapeId, TapePoolId = tapePoolId, Tape_TapePoolId = tape_TapePoolId };
		}
		#region Primitive Properties
	
		/// <summary>
		/// No Metadata Documentation available.
		/// </summary>
		[global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
		[global::System.Runtime.Serialization.DataMemberAttribute()]
		public long TapeId
		{
			get
			{
				return _TapeId;
			}
			set
			{
				// If no other part of this partial class implements the hooks, the compiler
				// removes these calls together with their arguments.
				OnTapeIdChanging(value);
				ReportPropertyChanging("TapeId");
				// For a long, SetValidValue returns the value unchanged, so this line only stores
				// it.
				_TapeId = StructuralObject.SetValidValue(value);
				ReportPropertyChanged("TapeId");
				OnTapeIdChanged();
			}
		}
		/// <summary>
		/// Writing this field directly skips both hooks and the tracker notifications, so the
		/// context would not see the change.
		/// </summary>
		private long _TapeId;
		partial void OnTapeIdChanging(long value);
		partial void OnTapeIdChanged();
	
		/// <summary>
		/// No Metadata Documentation available.
		/// </summary>
		[global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
		[global::System.Runtime.Serialization.DataMemberAttribute()]
		public long TapePoolId
		{
			get
			{
				return _TapePoolId;
			}
			set
			{
				OnTapePoolIdChanging(value);
				ReportPropertyChanging("TapePoolId");
				// TapePoolId follows the same sequence as TapeId and, like it, raises both
				// notifications even when the new value equals the old one.
				_TapePoolId = StructuralObject.SetValidValue(value);
				ReportPropertyChanged("TapePoolId");
				OnTapePoolIdChanged();
			}
		}
		private long _TapePoolId;
		partial void OnTapePoolIdChanging(long value);
		partial void OnTapePoolIdChanged();
	
		/// <summary>
		/// No Metadata Documentation available.
		/// </summary>
		[global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
		[global::System.Runtime.Serialization.DataMemberAttribute()]
		public long Tape_TapePoolId
		{
			get
			{
				return _Tape_TapePoolId;
			}
			set
			{
				// Only the key setter compares first: assigning 10 to a key that is already 10
				// runs none of the steps below. Once the entity is tracked and no longer in the
				// Added state, the change tracker refuses a changed key, so keys are normally set
				// before attaching.
				if (_Tape_TapePoolId != value)
				{
					OnTape_TapePoolIdChanging(value);
					ReportPropertyChanging("Tape_TapePoolId");
					_Tape_TapePoolId = StructuralObject.SetValidValue(value);
					ReportPropertyChanged("Tape_TapePoolId");
					OnTape_TapePoolIdChanged();
				}
			}
		}
		private long _Tape_TapePoolId;
		partial void OnTape_TapePoolIdChanging(long value);
		partial void OnTape_TapePoolIdChanged();

		#endregion

		#region Navigation Properties
	
		/// <summary>
		/// No Metadata Documentation available.
		/// </summary>
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        [global::System.Xml.Serialization.SoapIgnoreAttribute()]
		[global::System.Runtime.Serialization.DataMemberAttribute()]
		[global::System.Data.Entity.Core.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("BackupSolutionModel", "FK_Tape_TapePool_Tape", "Tape")]
		public Tape Tape
		{
			get
			{
				// Value is null when no Tape is related or the related one has not been loaded.
				// The association string must match the model exactly for the lookup to succeed.
				return ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Tape>("BackupSolutionModel.FK_Tape_TapePool_Tape", "Tape").Value;
			}
			// Assigning a Tape replaces the current relationship for this row, and assigning null
			// removes it.
			set
			{
			    ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships) this).RelationshipManager.GetRelatedReference<Tape>("BackupSolutionModel.FK_Tape_TapePool_Tape", "Tape").Value = value;
			}
		}
		/// <summary>
		/// No Metadata Documentation available.
		/// </summary>
		[global::System.ComponentModel.BrowsableAttribute(false)]
		[global::System.Runtime.Serialization.DataMemberAttribute()]
		public global::System.Data.Entity.Core.Objects.DataClasses.EntityReference<Tape> TapeReference
		{
			get
			{
				// Returns the reference object itself, the same one whose Value the Tape property
				// reads. This gives access to reference members such as its key without going
				// through the Tape entity.
				return ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Tape>("BackupSolutionModel.FK_Tape_TapePool_Tape", "Tape");
			}
			set
			{
				// A null assignment is skipped. A non-null reference is taken over by this
				// entity's relationship manager for the FK_Tape_TapePool_Tape association.
				if ((value != null))
				{
					((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<Tape>("BackupSolutionModel.FK_Tape_TapePool_Tape", "Tape", value);
				}
			}
		}
	
		/// <summary>
		/// No Metadata Documentation available.
		/// </summary>
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        [global::System.Xml.Serialization.SoapIgnoreAttribute()]
		[global::System.Runtime.Serialization.DataMemberAttribute()]
		[global::System.Data.Entity.Core.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("BackupSolutionModel", "FK_Tape_TapePool_TapePool", "TapePool")]
		public TapePool TapePool
		{
			get
			{
				// Same pattern as Tape, over FK_Tape_TapePool_TapePool: null means no pool is
				// related or the pool is not loaded.
				return ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<TapePool>("BackupSolutionModel.FK_Tape_TapePool_TapePool", "TapePool").Value;
			}
			set
			{
			    ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships) this).RelationshipManager.GetRelatedReference<TapePool>("BackupSolutionModel.FK_Tape_TapePool_TapePool", "TapePool").Value = value;
			}
		}
		/// <summary>
		/// No Metadata Documentation available.
		/// </summary>
		[global::System.ComponentModel.BrowsableAttribute(false)]
		[global::System.Runtime.Serialization.DataMemberAttribute()]
		public global::System.Data.Entity.Core.Objects.DataClasses.EntityReference<TapePool> TapePoolReference
		{
			get
			{
				return ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<TapePool>("BackupSolutionModel.FK_Tape_TapePool_TapePool", "TapePool");
			}
			set
			{
				// As with TapeReference, null is ignored rather than clearing the pool link.
				if ((value != null))
				{
					((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<TapePool>("BackupSolutionModel.FK_Tape_TapePool_TapePool", "TapePool", value);
				}
			}
		}

		#endregion

	}
}
