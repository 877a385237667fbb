/*
 * Converts between generic entities and their paired translation classes through AutoMapper, both
 * ways. Every conversion entry point first makes sure the entity's assembly has been scanned.
 * Scanning records one mapping action for each concrete closed entity type it finds, then rebuilds
 * the shared mapper from all actions recorded so far. Static fields belong to each closed generic
 * type, so every T keeps its own scanned-assembly list, action list and mapper.
 */
namespace Galrovel.Common.BindableEntity
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Reflection;
    using AutoMapper;

    [Serializable]
    public abstract class BaseEntity<T, TTranslate> : BaseEntity<T>
        where T : BaseEntity<T, TTranslate>
        where TTranslate : class
    {
        #region Private Fields

        /// <summary>
        /// Assemblies already scanned for this closed type, so each one is scanned only once.
        /// </summary>
        private static List<Assembly> translationCheckedAssemblies = new List<Assembly>();

        private static Type translatableBEType = typeof(BaseEntity<,>);

        /// <summary>
        /// The maps of the scanned assemblies; the mapper is built anew from them after each scan.
        /// </summary>
        private static List<Action<IMapperConfigurationExpression>> translationMaps = new List<Action<IMapperConfigurationExpression>>();

        /// <summary>
        /// Starts with an empty configuration and is replaced after every scan.
        /// </summary>
        private static IMapper Mapper = new MapperConfiguration(cfg => { }).CreateMapper();

        #endregion Private Fields

        #region Public Methods and Operators

        public static implicit operator BaseEntity<T, TTranslate>(TTranslate other)
        {
            if (other == null) return null;
            ConfigureAssemblyTranslation(typeof(T).Assembly, true);
            var entity = Mapper.Map<TTranslate, T>(other);
            // The entity built by mapping gets ResetState(true) before it is returned.
            entity.ResetState(true);

            return entity;
        }

        public static implicit operator TTranslate(BaseEntity<T, TTranslate> other)
        {
            if (other == null) return null;
            ConfigureAssemblyTranslation(typeof(T).Assembly, true);
            return Mapper.Map<T, TTranslate>((T)other);
        }

        /// <summary>
        /// Fills current instance from instance of <typeparamref name="TTranslate"/> entity class.
        /// </summary>
        /// <param name="from"></param>
        public void FillByTranslate(TTranslate from)
        {
            // Maps into this existing instance instead of creating a new one.
            ConfigureAssemblyTranslation(typeof(T).Assembly, true);
            Mapper.Map<TTranslate, T>(from, (T)this);
        }

        /// <summary>
        /// Translates an IEnumerable of <typeparamref name="TTranslate"/> to an IList of <typeparam name="T"></typeparam>
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static IList<T> Translate(IEnumerable<TTranslate> input)
        {
            if (input == null) throw new ArgumentNullException("input", "Cannot translate from a null value.");
            // Each element goes through the implicit operator, so a null element becomes null and
            // does not throw.
            return input.Select(tt => (T)tt).ToView();
        }

        public static IList<TTranslate> Translate(IEnumerable<T> input)
        {
            if (input == null) throw new ArgumentNullException("input", "Cannot translate from a null value.");
            return input.Select(tt => (TTranslate)tt).ToList();
        }

        #endregion Public Methods and Operators

        #region Methods

        internal static void ConfigureAssemblyTranslation(Assembly ass, bool processReferences)
        {
            // Returns at once for an assembly already handled, which also ends recursion through
            // references.
            if (translationCheckedAssemblies.Contains(ass)) return;

            foreach (var baseEntityType in ass.GetTypes())
            {
                if (baseEntityType.IsAbstract || !baseEntityType.IsAClosedTypeOf(translatableBEType)) continue;
                // The generic arguments are read from the direct base type, so genArgs[0] is the
                // entity type and genArgs[1] the translate type.
                var genArgs = baseEntityType.BaseType.GetGenericArguments();

                Type t2 = genArgs[0];
                // The maps are stored as actions rather than built here, so they can be replayed
                // whenever the mapper is rebuilt. The reverse map constructs its target through
                // Create(t2).
                translationMaps.Add(cfg => ApplyTranslationAttributes(genArgs[0], genArgs[1],
                    cfg.CreateMap(genArgs[0], genArgs[1]),
                    cfg.CreateMap(genArgs[1], genArgs[0]).ConstructUsing(o => Create(t2))));
            }

            // Marked as checked before its references are visited.
            translationCheckedAssemblies.Add(ass);
            // Replays the actions from every assembly scanned so far, so earlier maps survive the
            // rebuild.
            Mapper = new MapperConfiguration(cfg => translationMaps.ForEach(m => m(cfg))).CreateMapper();

            // Only direct references are visited, because the recursive call passes false.
            if (processReferences)
                foreach (var assName in ass.GetReferencedAssemblies())
                    try
                    {
                        var refAss = AppDomain.CurrentDomain.Load(assName);
                        {
                            // Only references that themselves reference the assembly declaring
                            // BaseEntity<,> are scanned.
                            if (refAss.GetReferencedAssemblies().Any(a => a.Name == translatableBEType.Assembly.GetName().Name))
                                ConfigureAssemblyTranslation(refAss, false);
                        }
                    }
                    catch { }
        }

        private static void ApplyTranslationAttributes(Type baseEntityType, Type toType, IMappingExpression mapper3, IMappingExpression mapper2)
        {
            var props = baseEntityType.GetProperties(
                        BindingFlags.Instance | BindingFlags.Public | BindingFlags.FlattenHierarchy);
            // Picks properties marked with either translation attribute, and every property
            // declared in the assembly of BaseEntity.
            var changedProps = props.Where(p => p.HasAttribute<IgnoreTranslationAttribute>() || p.HasAttribute<ChangeTranslationNameAttribute>() || p.DeclaringType.Assembly == typeof(BaseEntity).Assembly);

            foreach (var prop in changedProps)
            {
                // On the entity-to-translate map, such a property is ignored only if the target
                // type has a property with the same name.
                if (toType.GetProperty(prop.Name) != null) mapper3.ForMember(prop.Name, m => m.Ignore());
                // On the translate-to-entity map, such a property is always ignored.
                mapper2.ForMember(prop.Name, m => m.Ignore());
            }
        }

        #endregion Methods
    }
}
