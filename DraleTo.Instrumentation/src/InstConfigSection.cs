/*
 * Configuration section holding one required string attribute, localInstrStoreTo, which
 * InstrumentConfig fills with the generated local log file name and saves to the per-user roaming
 * configuration.
 */
using System.Configuration;
using System.Xml;

namespace DraleTo.Instrumentation
{
    internal class InstConfigSection : ConfigurationSection
    {
        /// <summary>
        /// Gets or sets the local instr store to.
        /// </summary>
        /// <value>The local instr store to.</value>
        [ConfigurationProperty("localInstrStoreTo", IsRequired = true)]
        public string LocalInstrStoreTo
        {
            get { return (string)this["localInstrStoreTo"]; }
            set { this["localInstrStoreTo"] = value; }
        }

        /// <summary>
        /// Both overrides only call the base implementation, so reading and writing behave as for
        /// any ConfigurationSection.
        /// </summary>
        protected override void DeserializeElement(XmlReader reader, bool serializeCollectionKey)
        {
            base.DeserializeElement(reader, serializeCollectionKey);
        }

        protected override string SerializeSection(ConfigurationElement parentElement, string name, ConfigurationSaveMode saveMode)
        {
            return base.SerializeSection(parentElement, name, saveMode);
        }
    }
}
