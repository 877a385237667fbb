/*
 * Configures Enterprise Library validation on a Unity container backed by a combinable
 * configuration source, then hands out type and property validators. Before each lookup it scans
 * the target type's assembly, plus the non-Microsoft assemblies on the current call stack, for
 * embedded resources ending in ".val.config". It writes each one to a temp file and adds it as a
 * file configuration source. Scanned assemblies are remembered so each is read once.
 * Initialization runs before any scan, because the scan uses the combiner that initialization
 * creates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Reflection;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration.ContainerModel;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration.ContainerModel.Unity;
using Microsoft.Practices.EnterpriseLibrary.Validation;
using Microsoft.Practices.ServiceLocation;
using Microsoft.Practices.Unity;

namespace Galrovel.Common.Validation
{
    internal static class ValidationConfiguration
    {
        /// <summary>
        /// Null until InitializeValidation assigns it. The scan adds file sources to this combiner.
        /// </summary>
        public static ValidationConfigurationSourceCombiner ValidationConfigurationSource { get; set; }
        private static byte[] _resourceCopyBuffer = new byte[2048];
        /// <summary>
        /// Assemblies already scanned. The list also serves as the lock for scanning.
        /// </summary>
        private static List<Assembly> _configurationFindProcessedAssemblies = new List<Assembly>();
        private static object initializationLock = new object();
        /// <summary>
        /// The getters read this without the lock, and it is checked again inside the lock, so
        /// concurrent first calls configure only once.
        /// </summary>
        private static bool _isValidationConfigured = false;

        public static void InitializeValidation()
        {
            lock (initializationLock)
            {
                if (_isValidationConfigured)
                    return;

                var container = new UnityContainer();
                var configurator = new UnityContainerConfigurator(container);

                ValidationConfigurationSource = new ValidationConfigurationSourceCombiner();
                EnterpriseLibraryContainer.ConfigureContainer(configurator, ValidationConfigurationSource);

                var locator = new UnityServiceLocator(container);
                // Installing the Unity locator as the current container lets ValidationFactory
                // resolve through this configuration.
                EnterpriseLibraryContainer.Current = locator;

                _isValidationConfigured = true;
            }
        }

        public static Validator GetValidator(Type type)
        {
            return GetValidator(type, null);
        }

        public static Validator GetValidator(Type type, string ruleSet)
        {
            if (!_isValidationConfigured)
                InitializeValidation();

            FindAndConfigureTypeValidations(type);

            // An empty rule set selects the factory overload that takes no rule set name.
            return ruleSet.IsEmpty() ?
                ValidationFactory.CreateValidator(type) :
                ValidationFactory.CreateValidator(type, ruleSet);
        }

        public static Validator GetPropertyValidator(Type type, string propertyName)
        {
            return GetPropertyValidator(type, propertyName, string.Empty);
        }

        public static Validator GetPropertyValidator(Type type, string propertyName, string ruleSet)
        {
            if (!_isValidationConfigured)
                InitializeValidation();

            FindAndConfigureTypeValidations(type);

            // Only public instance properties are found. Any other name returns null instead of a
            // validator.
            var propInfo = type.GetProperty(propertyName,
                   BindingFlags.Public | BindingFlags.Instance);

            if (propInfo == null)
                return null;

            // A null rule set becomes empty, and rules are gathered from every specification
            // source.
            return PropertyValidationFactory.GetPropertyValidator(type, propInfo, ruleSet ?? string.Empty,
                ValidationSpecificationSource.All,
                new ReflectionMemberValueAccessBuilder());
        }

        private static void FindAndConfigureTypeValidations(Type type)
        {
            lock (_configurationFindProcessedAssemblies)
            {
                // The check is keyed on the type's assembly. Once that assembly is recorded, no
                // later call scans the stack for this type, whoever the callers are.
                if (_configurationFindProcessedAssemblies.Contains(type.Assembly))
                    return;

                // Each frame maps to its declaring assembly. Assemblies already processed, or
                // whose AssemblyCompany begins with "Microsoft", are dropped, while those without
                // the attribute are kept, and Distinct removes repeats. For example, three frames
                // in assembly A, one in a Microsoft library and a type from B give {A, B}.
                var callStack = new StackTrace();

                // Get all user-code assemblies on stack + type.Assembly
                var userCodeAssemblies = callStack.GetFrames()
                    .Select(sf => new
                    {
                        sf,
                        ass = sf.GetMethod().DeclaringType.Assembly
                    })
                    .Select(a => new
                    {
                        a,
                        att = a.ass.GetCustomAttributes(typeof(AssemblyCompanyAttribute), false)
                    })
                    .Where(a =>
                        !_configurationFindProcessedAssemblies.Contains(a.a.ass)
                        && (a.att.Length == 0
                            || !((AssemblyCompanyAttribute)a.att[0]).Company.StartsWith("Microsoft")))
                    .Select(a => a.a.ass)
                    .Append(type.Assembly)
                    .Distinct();
                
                var sourceCombiner = ValidationConfigurationSource;

                // Find assemblies that contain *.val.config resource.
                // Copy these resources to the file (Creates file if it isn't exist).
                // Create the FileConfigurationSource and add it to the source combiner.
                var fileConfigurationSources = userCodeAssemblies
                    .SelectMany(ass => ass.GetManifestResourceNames().Where(s => s.EndsWith(".val.config", StringComparison.OrdinalIgnoreCase)), (ass, r) => new { ass, r })
                    .Select(a => new { a.ass, a.r, file = CopyResourceToFile(a.ass, a.r) })
                    .Where(a => a.file != null)
                    .Select(a => (IConfigurationSource)new FileConfigurationSource(a.file));

                // A resource whose stream cannot be opened gives a null file and is left out
                // before the sources are added.
                sourceCombiner.CombineAnother(fileConfigurationSources);

                // Records every assembly the query yields, including those with no .val.config
                // resource, so none of them is scanned again.
                _configurationFindProcessedAssemblies.AddRange(userCodeAssemblies);
            }
        }

        /// <summary>
        /// Writes the resource to the temp folder under a name built from the resource name's hash
        /// code, its length and a value derived from it. Any existing file of that name is
        /// overwritten, and the full path is returned. Returns null when the resource stream is
        /// missing.
        /// </summary>
        private static string CopyResourceToFile(Assembly assembly, string resourceName)
        {
            using (var resourceStream = assembly.GetManifestResourceStream(resourceName))
            {
                if (resourceStream == null)
                    return null;

                using (var fs = File.Create(Path.Combine(Path.GetTempPath(),
                                                            "{0}_{1}_{2}".F
                                                            (
                                                                resourceName.GetHashCode(),
                                                                resourceName.Length,
                                                                resourceName.SubstringBefore(".val").Last()
                                                            ))))
                {
                    // The copy goes through the shared static buffer.
                    resourceStream.CopyTo(fs, _resourceCopyBuffer);
                    return fs.Name;
                }
            }
        }
    }
}
