namespace GALROVEL.Utility.Dynamic {
    using System;
    using System.Reflection;

    /// <summary>
    /// One field of a type built by <see cref="TransientAssemblyBuilder"/>: the field itself, and when
    /// EncapsulateFieldOrNot is set a public property PropertyName over it; InitInConstructor fields are
    /// the constructor's parameters, in order.
    /// </summary>
    public class TransientFields {
        public string Name { get; set; }

        public Type Type { get; set; }

        public bool EncapsulateFieldOrNot { get; set; }

        public FieldAttributes FieldAttributes { get; set; }

        public bool InitInConstructor { get; set; }

        public string PropertyName { get; set; }
    }
}
