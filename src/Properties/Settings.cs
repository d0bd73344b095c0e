namespace ProtocolServer.Properties {
    
    
    internal sealed partial class Settings {
        
        /// <summary>
        /// Mono's settings provider writes the values that were only read, never set, as empty
        /// strings, which spoils them for the next start: each value is set to itself first.
        /// </summary>
        public override void Save() {
            foreach (global::System.Configuration.SettingsProperty property in this.Properties) {
                this[property.Name] = this[property.Name];
            }
            base.Save();
        }
    }
}
