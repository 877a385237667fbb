// Stand-in for Enterprise Library 5 Common configuration and its Unity container wiring: only the members that
// Galrovel.Common calls. Written from those callers; configuration sections are read through System.Configuration.
using System;
using System.Collections.Generic;
using System.Configuration;

namespace Microsoft.Practices.EnterpriseLibrary.Common.Configuration
{
    public delegate void ConfigurationChangedEventHandler(object sender, ConfigurationChangedEventArgs e);

    public class ConfigurationChangedEventArgs : EventArgs
    {
        public ConfigurationChangedEventArgs(string sectionName) { SectionName = sectionName; }
        public string SectionName { get; private set; }
    }

    public class ConfigurationSourceChangedEventArgs : EventArgs
    {
        public ConfigurationSourceChangedEventArgs(IConfigurationSource source, IEnumerable<string> changedSectionNames)
        {
            ConfigurationSource = source;
            ChangedSectionNames = changedSectionNames;
        }
        public IConfigurationSource ConfigurationSource { get; private set; }
        public IEnumerable<string> ChangedSectionNames { get; private set; }
    }

    public interface IConfigurationSource : IDisposable
    {
        ConfigurationSection GetSection(string sectionName);
        void Add(string sectionName, ConfigurationSection configurationSection);
        void Remove(string sectionName);
        void AddSectionChangeHandler(string sectionName, ConfigurationChangedEventHandler handler);
        void RemoveSectionChangeHandler(string sectionName, ConfigurationChangedEventHandler handler);
        event EventHandler<ConfigurationSourceChangedEventArgs> SourceChanged;
    }

    /// <summary>Sections of a configuration file; sections added in code take precedence. No change watching.</summary>
    public abstract class ConfigurationSourceBase : IConfigurationSource
    {
        private readonly Dictionary<string, ConfigurationSection> added = new Dictionary<string, ConfigurationSection>();

        protected abstract System.Configuration.Configuration OpenConfiguration();

        public ConfigurationSection GetSection(string sectionName)
        {
            ConfigurationSection section;
            if (added.TryGetValue(sectionName, out section))
                return section;
            return OpenConfiguration().GetSection(sectionName);
        }

        public void Add(string sectionName, ConfigurationSection configurationSection) { added[sectionName] = configurationSection; }
        public void Remove(string sectionName) { added.Remove(sectionName); }
        /// <summary>
        /// Section change handlers are ignored in this stub and SourceChanged is never raised, so
        /// edits to the file go unnoticed. The library's file-based sources watch the file and call
        /// such handlers when a section changes.
        /// </summary>
        public void AddSectionChangeHandler(string sectionName, ConfigurationChangedEventHandler handler) { }
        public void RemoveSectionChangeHandler(string sectionName, ConfigurationChangedEventHandler handler) { }
        public event EventHandler<ConfigurationSourceChangedEventArgs> SourceChanged;
        public void Dispose() { }
    }

    /// <summary>The application's own configuration file.</summary>
    public class SystemConfigurationSource : ConfigurationSourceBase
    {
        protected override System.Configuration.Configuration OpenConfiguration()
        {
            return ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
        }
    }

    /// <summary>A configuration file named by path.</summary>
    public class FileConfigurationSource : ConfigurationSourceBase
    {
        private readonly string file;

        public FileConfigurationSource(string configurationFilepath) { file = configurationFilepath; }

        protected override System.Configuration.Configuration OpenConfiguration()
        {
            return ConfigurationManager.OpenMappedExeConfiguration(
                new ExeConfigurationFileMap { ExeConfigFilename = file }, ConfigurationUserLevel.None);
        }
    }

    public class NamedConfigurationElement : ConfigurationElement
    {
        public NamedConfigurationElement() { }
        public NamedConfigurationElement(string name) { Name = name; }

        [ConfigurationProperty("name", IsKey = true, IsRequired = true)]
        public string Name
        {
            get { return (string)base["name"]; }
            set { base["name"] = value; }
        }
    }

    /// <summary>Elements keyed by name.</summary>
    public class NamedElementCollection<T> : ConfigurationElementCollection, IEnumerable<T>
        where T : NamedConfigurationElement, new()
    {
        protected override ConfigurationElement CreateNewElement() { return new T(); }
        protected override object GetElementKey(ConfigurationElement element) { return ((T)element).Name; }

        public void Add(T element) { BaseAdd(element, true); }
        public T Get(string name) { return (T)BaseGet(name); }

        public new IEnumerator<T> GetEnumerator()
        {
            for (int i = 0; i < Count; i++)
                yield return (T)BaseGet(i);
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ConfigurationElementTypeAttribute : Attribute
    {
        public ConfigurationElementTypeAttribute(Type configurationType) { ConfigurationType = configurationType; }
        public Type ConfigurationType { get; private set; }
    }

    /// <summary>The service locator the library reads its configuration source from.</summary>
    public static class EnterpriseLibraryContainer
    {
        /// <summary>
        /// This stub registers only the configuration source itself, under IConfigurationSource,
        /// which is what ValidatorFactory later resolves. The library's configurator registers the
        /// types of every configured block.
        /// </summary>
        public static void ConfigureContainer(ContainerModel.IContainerConfigurator configurator, IConfigurationSource configSource)
        {
            configurator.RegisterAll(configSource);
        }

        /// <summary>
        /// Current stays null until it is assigned here, and ValidatorFactory then skips
        /// configuration. In the library the getter builds a default container from the
        /// application's configuration when none was set.
        /// </summary>
        public static ServiceLocation.IServiceLocator Current { get; set; }
    }
}

namespace Microsoft.Practices.EnterpriseLibrary.Common.Configuration.Design
{
    [AttributeUsage(AttributeTargets.All)]
    public class ResourceDescriptionAttribute : System.ComponentModel.DescriptionAttribute
    {
        public ResourceDescriptionAttribute(Type resourceType, string resourceName)
            : base(ResourceDisplayNameAttribute.Lookup(resourceType, resourceName)) { }
    }

    [AttributeUsage(AttributeTargets.All)]
    public class ResourceDisplayNameAttribute : System.ComponentModel.DisplayNameAttribute
    {
        public ResourceDisplayNameAttribute(Type resourceType, string resourceName)
            : base(Lookup(resourceType, resourceName)) { }

        internal static string Lookup(Type resourceType, string resourceName)
        {
            var p = resourceType.GetProperty(resourceName, System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
            return p == null ? resourceName : (string)p.GetValue(null, null);
        }
    }
}

namespace Microsoft.Practices.EnterpriseLibrary.Common.Configuration.ContainerModel
{
    public interface IContainerConfigurator
    {
        void RegisterAll(IConfigurationSource configurationSource);
    }
}

namespace Microsoft.Practices.EnterpriseLibrary.Common.Configuration.ContainerModel.Unity
{
    public class UnityContainerConfigurator : IContainerConfigurator
    {
        private readonly Microsoft.Practices.Unity.UnityContainer container;

        public UnityContainerConfigurator(Microsoft.Practices.Unity.UnityContainer container) { this.container = container; }

        public void RegisterAll(IConfigurationSource configurationSource)
        {
            container.RegisterInstance(typeof(IConfigurationSource), configurationSource);
        }
    }
}

namespace Microsoft.Practices.ServiceLocation
{
    public interface IServiceLocator
    {
        object GetInstance(Type serviceType);
    }
}

namespace Microsoft.Practices.Unity
{
    /// <summary>Instances registered by type.</summary>
    public class UnityContainer
    {
        private readonly Dictionary<Type, object> instances = new Dictionary<Type, object>();

        public void RegisterInstance(Type t, object instance) { instances[t] = instance; }

        /// <summary>
        /// An unregistered type gives null here, and UnityServiceLocator passes that null on. Unity
        /// instead throws a ResolutionFailedException for an unregistered interface and builds
        /// concrete types that were never registered.
        /// </summary>
        public object Resolve(Type t)
        {
            object o;
            return instances.TryGetValue(t, out o) ? o : null;
        }
    }

    public class UnityServiceLocator : Microsoft.Practices.ServiceLocation.IServiceLocator
    {
        private readonly UnityContainer container;

        public UnityServiceLocator(UnityContainer container) { this.container = container; }

        public object GetInstance(Type serviceType) { return container.Resolve(serviceType); }
    }
}
