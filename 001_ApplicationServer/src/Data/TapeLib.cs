/*
 * Defines an Entity Framework entity for one tape library in the BackupSolutionModel, with a long
 * key, a required name, an optional serial number and type, and a collection of related Tape
 * entities. Each scalar setter runs the same steps in order: the partial Changing hook,
 * ReportPropertyChanging, a validated field write, ReportPropertyChanged, then the partial Changed
 * hook. The Tape collection is held by the entity's relationship manager, not by a field of this
 * class.
 */
using System;
using System.Data.Entity.Core.Objects.DataClasses;
namespace ApplicationServer.Data
{
	/// <summary>
	/// No Metadata Documentation available.
	/// </summary>
	[global::System.Data.Entity.Core.Objects.DataClasses.EdmEntityTypeAttribute(NamespaceName="BackupSolutionModel", Name="TapeLib")]
	[global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
	[global::System.Serializable()]
	public partial class TapeLib : global::System.Data.Entity.Core.Objects.DataClasses.EntityObject
	{
		/// <summary>
		/// No Metadata Documentation available.
		/// </summary>
		public static TapeLib CreateTapeLib(long tapeLibId, string tapeLibName)
		{
			// Only the two non-nullable scalars are set, so the serial number and type start as
			// null and no Tape is related yet.
			return new TapeLib() { TapeLibId = tapeLibId, TapeLibName = tapeLibName };
		}
		#region Primitive Properties
	
		/// <summary>
		/// No Metadata Documentation available.
		/// </summary>
		[global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
		[global::System.Runtime.Serialization.DataMemberAttribute()]
		public long TapeLibId
		{
			get
			{
				return _TapeLibId;
			}
			set
			{
				// Only the key setter compares first, so assigning the same id raises no
				// notifications. The other setters report every assignment, even an unchanged one.
				if (_TapeLibId != value)
				{
					// Running the hook and ReportPropertyChanging before the write lets change
					// tracking record the old value. Moving the write earlier would record the new
					// value as the original.
					OnTapeLibIdChanging(value);
					ReportPropertyChanging("TapeLibId");
					_TapeLibId = StructuralObject.SetValidValue(value);
					ReportPropertyChanged("TapeLibId");
					OnTapeLibIdChanged();
				}
			}
		}
		private long _TapeLibId;
		/// <summary>
		/// A partial method with no implementation is removed by the compiler together with its
		/// calls, so these hooks cost nothing unless another part of the class defines them.
		/// </summary>
		partial void OnTapeLibIdChanging(long value);
		partial void OnTapeLibIdChanged();
	
		/// <summary>
		/// No Metadata Documentation available.
		/// </summary>
		[global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
		[global::System.Runtime.Serialization.DataMemberAttribute()]
		public string TapeLibName
		{
			get
			{
				return _TapeLibName;
			}
			set
			{
				OnTapeLibNameChanging(value);
				ReportPropertyChanging("TapeLibName");
				// With false, SetValidValue throws ConstraintException for null, so a TapeLib can
				// never hold a null name.
				_TapeLibName = StructuralObject.SetValidValue(value, false);
				ReportPropertyChanged("TapeLibName");
				OnTapeLibNameChanged();
			}
		}
		private string _TapeLibName;
		partial void OnTapeLibNameChanging(string value);
		partial void OnTapeLibNameChanged();
	
		/// <summary>
		/// No Metadata Documentation available.
		/// </summary>
		[global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
		[global::System.Runtime.Serialization.DataMemberAttribute()]
		public string TapeLibSerialNumber
		{
			get
			{
				return _TapeLibSerialNumber;
			}
			set
			{
				OnTapeLibSerialNumberChanging(value);
				ReportPropertyChanging("TapeLibSerialNumber");
				// With true, null is accepted, so a library may have no serial number.
				_TapeLibSerialNumber = StructuralObject.SetValidValue(value, true);
				ReportPropertyChanged("TapeLibSerialNumber");
				OnTapeLibSerialNumberChanged();
			}
		}
		private string _TapeLibSerialNumber;
		partial void OnTapeLibSerialNumberChanging(string value);
		partial void OnTapeLibSerialNumberChanged();
	
		/// <summary>
		/// No Metadata Documentation available.
		/// </summary>
		[global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
		[global::System.Runtime.Serialization.DataMemberAttribute()]
		public string TapeLibType
		{
			get
			{
				return _TapeLibType;
			}
			set
			{
				OnTapeLibTypeChanging(value);
				ReportPropertyChanging("TapeLibType");
				// The type is nullable in the same way as the serial number.
				_TapeLibType = StructuralObject.SetValidValue(value, true);
				ReportPropertyChanged("TapeLibType");
				OnTapeLibTypeChanged();
			}
		}
		private string _TapeLibType;
		partial void OnTapeLibTypeChanging(string value);
		partial void OnTapeLibTypeChanged();

		#endregion

		#region Navigation Properties
	
		/// <summary>
		/// No Metadata Documentation available.
		/// </summary>
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        [global::System.Xml.Serialization.SoapIgnoreAttribute()]
		[global::System.Runtime.Serialization.DataMemberAttribute()]
		[global::System.Data.Entity.Core.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("BackupSolutionModel", "FK_Tape_TapeLib", "Tape")]
		public global::System.Data.Entity.Core.Objects.DataClasses.EntityCollection<Tape> Tape
		{
			get
			{
				// The association name "BackupSolutionModel.FK_Tape_TapeLib" and the role "Tape"
				// must match the model, or the relationship manager throws at run time.
				return ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Tape>("BackupSolutionModel.FK_Tape_TapeLib", "Tape");
			}
			set
			{
				// A null assignment is skipped, so the collection cannot be cleared by setting it
				// to null. The setter lets a deserializer hand in a collection through the
				// DataMember attribute.
				if ((value != null))
				{
					((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Tape>("BackupSolutionModel.FK_Tape_TapeLib", "Tape", value);
				}
			}
		}

		#endregion

	}
}
