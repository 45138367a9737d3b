/*
 * Keeps settings declared as attributed public properties of a derived class and stores them in a
 * PhoneCTI.config XML file laid out like a user settings section. The constructor reflects over
 * the runtime type's public instance properties that carry SettingAttribute and builds the
 * property and value collections from their defaults. Load then reads the file through a lazily
 * built XmlDocument held in a static field shared by all instances, and Save rewrites the whole
 * file from the current values. SetConfigPath must be called before Load or Save, because every
 * path property is null until then. Values go through the string indexer, which raises a
 * cancelable SettingChanging event and then PropertyChanged, and sets the change flag that Save
 * needs before it writes anything.
 */
namespace QualaZo.Properties {
    using System;
    using System.Collections;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Configuration;
    using System.IO;
    using System.Reflection;
    using System.Runtime.Serialization.Formatters.Binary;
    using System.Text;
    using System.Xml;
    using System.Xml.Serialization;
    
    
    /// <summary>
    /// Only public properties marked with SettingAttribute are treated as settings. Their values
    /// are held in the two collections below and reached through the indexer, not through backing
    /// fields.
    /// </summary>
    public class GalroliaSettingsBase : INotifyPropertyChanged {
        private const string XML_ROOT = "configuration";
        private const string USER_NODE = "userSettings";
        private const string CONFIG_NAME = "PhoneCTI.config";
        
        /// <summary>
        /// Static, so the parsed document is shared by every instance and survives across Load
        /// calls until a failed Load sets it back to null.
        /// </summary>
        private static XmlDocument xmlDoc = null;
        
        /// <summary>
        /// Element name under userSettings, set once in the constructor from the executing
        /// assembly's name plus ".GalroliaSettings".
        /// </summary>
        private string APP_NODE;
        private string _path;
        private SettingsPropertyValueCollection _PropertyValues;
        private SettingsPropertyCollection _Properties;
        /// <summary>
        /// Set by the indexer setter and cleared by Load and by a successful Save; Save writes
        /// nothing while it is false.
        /// </summary>
        private bool wasChange = false;
        
        public event SettingChangingEventHandler SettingChanging;
        public event PropertyChangedEventHandler PropertyChanged;
        public event SettingsLoadedEventHandler SettingsLoaded;
        public event SettingsSavingEventHandler SettingsSaving;
        
        #region consctructor
        /// <summary>
        /// ResetToDefault runs here so the collections exist before any indexer access. The flag is
        /// cleared afterwards because building the defaults is not a user change.
        /// </summary>
        public GalroliaSettingsBase() {
            APP_NODE = Assembly.GetExecutingAssembly().GetName().Name + ".GalroliaSettings";
            ResetToDefault();
            wasChange = false;
        }
        #endregion
        
        /// <summary>
        /// Directory of the file with a trailing backslash: after SetConfigPath(@"D:\cfg") this
        /// returns @"D:\cfg\". It is null while no path has been set.
        /// </summary>
        public string ConfigFileDirectory {
            get {
                if (string.IsNullOrEmpty(_path)) return null;
                return Path.GetDirectoryName(ConfigFilePath) + "\\";
            }
        }
        
        public string ConfigFilePath {
            get {
                if (string.IsNullOrEmpty(_path)) return null;
                return _path;
            }
        }
        
        public string ConfigFileName {
            get { return CONFIG_NAME; }
        }
        
        public SettingsPropertyValueCollection PropertyValues {
            get { return _PropertyValues; }
        }
        
        public SettingsPropertyCollection Properties {
            get { return _Properties; }
        }
        
        /// <summary>
        /// Takes a directory, not a file path, and appends the fixed file name, so D:\cfg becomes
        /// D:\cfg\PhoneCTI.config.
        /// </summary>
        public void SetConfigPath(string ConfigFilePath) {
            _path = Path.Combine(ConfigFilePath, CONFIG_NAME);
        }
        
        /// <summary>
        /// Builds the document on first use only. If loading fails for any reason, such as a
        /// missing file or no path set, it falls back to an empty skeleton of configuration,
        /// userSettings and the application node, so later XPath lookups find no setting and take
        /// their default branches.
        /// </summary>
        private XmlDocument XMLConfig {
            get {
                if (xmlDoc == null) {
                    xmlDoc = new XmlDocument();
                    // With no resolver, external DTDs or entities referenced by the file are not
                    // fetched while loading.
                    xmlDoc.XmlResolver = null;
                    try {
                        xmlDoc.Load(ConfigFilePath);
                    } catch (Exception) {
                        XmlDeclaration declaration = xmlDoc.CreateXmlDeclaration("1.0", "utf-8", null);
                        xmlDoc.AppendChild(declaration);
                        XmlElement root = xmlDoc.CreateElement(XML_ROOT);
                        xmlDoc.AppendChild(root);
                        XmlElement userNode = xmlDoc.CreateElement(USER_NODE);
                        xmlDoc.DocumentElement.AppendChild(userNode);
                        XmlElement appNode = xmlDoc.CreateElement(APP_NODE);
                        userNode.AppendChild(appNode);
                    }
                }
                return xmlDoc;
            }
        }
        
        /// <summary>
        /// Keeps only the properties that carry a SettingAttribute; the inner break stops at the
        /// first match, so each property is added at most once.
        /// </summary>
        private PropertyInfo[] SettingsFilter(PropertyInfo[] allProps) {
            ArrayList settings = new ArrayList();
            for (int i = 0; i < allProps.Length; i++) {
                object[] attributes = allProps[i].GetCustomAttributes(false);
                for (int j = 0; j < attributes.Length; j++) {
                    if (attributes[j] is SettingAttribute) {
                        settings.Add(allProps[i]);
                        break;
                    }
                }
            }
            return (PropertyInfo[])settings.ToArray(typeof(PropertyInfo));
        }
        
        /// <summary>
        /// Chooses String when the type's TypeConverter converts both to and from string (int, for
        /// example) and Xml otherwise. Binary is never chosen here and comes only from an explicit
        /// attribute.
        /// </summary>
        private SettingsSerializeAs GetSerializeAs(Type type) {
            TypeConverter converter = TypeDescriptor.GetConverter(type);
            bool canConvertTo = converter.CanConvertTo(typeof(string));
            bool canConvertFrom = converter.CanConvertFrom(typeof(string));
            if (canConvertTo && canConvertFrom) {
                return SettingsSerializeAs.String;
            }
            return SettingsSerializeAs.Xml;
        }
        
        /// <summary>
        /// Rebuilds both collections from scratch, dropping any loaded or assigned values. Each
        /// property's default text becomes its serialized value, so a value holds the attribute's
        /// string until it is read or replaced.
        /// </summary>
        public void ResetToDefault() {
            _PropertyValues = new SettingsPropertyValueCollection();
            _Properties = new SettingsPropertyCollection();
            PropertyInfo[] properties = SettingsFilter(GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public));
            for (int i = 0; i < properties.Length; i++) {
                SettingsProperty property = new SettingsProperty(properties[i].Name);
                property.PropertyType = properties[i].PropertyType;
                bool serializeAsSet = false;
                object[] attributes = properties[i].GetCustomAttributes(false);
                for (int j = 0; j < attributes.Length; j++) {
                    Attribute attribute = attributes[j] as Attribute;
                    if (attribute != null) {
                        if (attribute is DefaultSettingValueAttribute) {
                            property.DefaultValue = ((DefaultSettingValueAttribute)attribute).Value;
                        } else if (attribute is ReadOnlyAttribute) {
                            property.IsReadOnly = true;
                        } else if (attribute is SettingsSerializeAsAttribute) {
                            property.SerializeAs = ((SettingsSerializeAsAttribute)attribute).SerializeAs;
                            serializeAsSet = true;
                        } else {
                            // Any other attribute, including SettingAttribute itself, is kept in
                            // the property's attribute table keyed by its type.
                            property.Attributes.Add(attribute.GetType(), attribute);
                        }
                    }
                    // This check sits inside the attribute loop. Until an explicit
                    // SettingsSerializeAsAttribute has been seen, each pass writes the inferred
                    // mode, and an explicit attribute seen later overwrites it. The
                    // SettingAttribute filter guarantees at least one pass.
                    if (!serializeAsSet) {
                        property.SerializeAs = GetSerializeAs(properties[i].PropertyType);
                    }
                }
                _Properties.Add(property);
                _PropertyValues.Add(new SettingsPropertyValue(property) { SerializedValue = property.DefaultValue });
            }
        }
        
        /// <summary>
        /// SettingsSaving handlers can cancel. Nothing is written when no value was changed through
        /// the indexer since the last Load or successful Save.
        /// </summary>
        public void Save() {
            CancelEventArgs args = new CancelEventArgs(false);
            OnSettingsSaving(this, args);
            if (args.Cancel || !wasChange) {
                return;
            }
            if (ConfigFilePath == string.Empty) throw new Exception("Path not set");
            try {
                // Creates the directory when needed before SaveSettings opens the file for
                // writing.
                if (!Directory.Exists(ConfigFileDirectory)) {
                    Directory.CreateDirectory(ConfigFileDirectory);
                }
                SaveSettings();
                // When the Default instance's config directory differs from the application's root
                // config path, every *.config file in that directory is copied to the root path
                // after writing.
                if (global::QualaZo.Properties.GalroliaSettings.Default.ConfigFileDirectory != global::QualaZo.Main.App.RootConfigPath) {
                    global::QualaZo.QualaZo_II.Tools.FileManager.CopyAllFiles(global::QualaZo.Properties.GalroliaSettings.Default.ConfigFileDirectory, global::QualaZo.Main.App.RootConfigPath, "*.config");
                }
            } catch (Exception) {
                return;
            }
            // Reached only when writing and copying succeeded; a failure leaves the change flag
            // set, so the next Save call tries again.
            wasChange = false;
        }
        
        /// <summary>
        /// When the file exists, values are reset to defaults and then overwritten from the file;
        /// when it does not, the defaults are written out as a new file. Any exception drops the
        /// cached document so the next access rebuilds it. SettingsLoaded is raised and the change
        /// flag cleared in every case.
        /// </summary>
        public void Load() {
            try {
                if (File.Exists(ConfigFilePath)) {
                    ResetToDefault();
                    // Reloads even when the document was already cached, so the values reflect the
                    // file's current contents rather than an earlier read.
                    XMLConfig.Load(ConfigFilePath);
                    foreach (SettingsProperty property in _Properties) {
                        // A fresh value object carries the text into Deserialize; only its
                        // converted result is copied into the stored value.
                        SettingsPropertyValue value = new SettingsPropertyValue(property);
                        value.IsDirty = true;
                        value.Deserialized = false;
                        // String settings come back as text and are converted by Deserialize,
                        // which falls back to the default. Other settings are read by FillSettings
                        // through XmlSerializer and stored as returned.
                        if (property.SerializeAs.ToString() == "String") {
                            value.SerializedValue = FillSettings(property);
                            _PropertyValues[property.Name].PropertyValue = Deserialize(value);
                        } else {
                            _PropertyValues[property.Name].PropertyValue = FillSettings(property);
                        }
                    }
                } else {
                    SaveSettings();
                }
            } catch {
                xmlDoc = null;
            }
            OnSettingsLoaded(this, new SettingsLoadedEventArgs(null));
            wasChange = false;
        }
        
        /// <summary>
        /// Converts the property's default the same way Deserialize does when nothing usable was
        /// stored. "[null]" or no default gives null, and a string default is parsed by the
        /// property's serialize mode. A failed parse or a result of the wrong type throws
        /// ArgumentException, and a null string result becomes empty.
        /// </summary>
        public object GetDefault<T>(string PropertyName) {
            SettingsProperty property = _Properties[PropertyName];
            if (property.DefaultValue == null || property.DefaultValue.ToString() == "[null]") {
                return null;
            }
            object value;
            if (!(property.DefaultValue is string)) {
                value = property.DefaultValue;
            } else {
                try {
                    value = GetObjectFromString(property.PropertyType, property.SerializeAs, (string)property.DefaultValue);
                } catch {
                    throw new ArgumentException("Could_not_create_from_default_value");
                }
            }
            if (value != null && !property.PropertyType.IsAssignableFrom(value.GetType())) {
                throw new ArgumentException("Could_not_create_from_default_value_2");
            }
            if (value == null && property.PropertyType == typeof(string)) {
                value = "";
            }
            return value;
        }
        
        /// <summary>
        /// First tries the serialized value, as text via GetObjectFromString or otherwise as a byte
        /// array through BinaryFormatter. Any failure, or a result not assignable to the property
        /// type, is swallowed and treated as no value. Only then does the default apply, and a
        /// default that cannot be converted throws instead.
        /// </summary>
        private object Deserialize(SettingsPropertyValue s) {
            object value = null;
            if (s.SerializedValue != null) {
                try {
                    if (s.SerializedValue is string) {
                        value = GetObjectFromString(s.Property.PropertyType, s.Property.SerializeAs, (string)s.SerializedValue);
                    } else {
                        MemoryStream stream = new MemoryStream((byte[])s.SerializedValue);
                        try {
                            stream.Position = 0L;
                            value = new BinaryFormatter().Deserialize(stream);
                        } finally {
                            stream.Close();
                        }
                    }
                } catch {
                }
                if (value != null && !s.Property.PropertyType.IsAssignableFrom(value.GetType())) {
                    value = null;
                }
            }
            if (value == null) {
                if (s.Property.DefaultValue == null || s.Property.DefaultValue.ToString() == "[null]") {
                    return null;
                }
                if (!(s.Property.DefaultValue is string)) {
                    value = s.Property.DefaultValue;
                } else {
                    try {
                        value = GetObjectFromString(s.Property.PropertyType, s.Property.SerializeAs, (string)s.Property.DefaultValue);
                    } catch {
                        throw new ArgumentException("Could_not_create_from_default_value");
                    }
                }
                if (value != null && !s.Property.PropertyType.IsAssignableFrom(value.GetType())) {
                    throw new ArgumentException("Could_not_create_from_default_value_2");
                }
            }
            // String settings never come back null; with no value and no default they become an
            // empty string.
            if (value == null && s.Property.PropertyType == typeof(string)) {
                value = "";
            }
            return value;
        }
        
        /// <summary>
        /// For string properties, null, empty or String-mode text is returned as is; for other
        /// types, empty text means null. Otherwise String mode uses the invariant-culture
        /// converter, so "1.5" parses as 1.5 regardless of locale. Xml mode uses the cached
        /// XmlSerializer, and Binary mode decodes Base64 and then runs BinaryFormatter.
        /// </summary>
        private static object GetObjectFromString(Type type, SettingsSerializeAs serializeAs, string attValue) {
            if (type == typeof(string) && (attValue == null || attValue.Length < 1 || serializeAs == SettingsSerializeAs.String)) {
                return attValue;
            }
            if (attValue == null || attValue.Length < 1) {
                return null;
            }
            switch (serializeAs) {
                case SettingsSerializeAs.String:
                    TypeConverter converter = TypeDescriptor.GetConverter(type);
                    if (converter != null && converter.CanConvertTo(typeof(string)) && converter.CanConvertFrom(typeof(string))) {
                        return converter.ConvertFromInvariantString(attValue);
                    }
                    throw new ArgumentException("Unable_to_convert_type_from_string");
                case SettingsSerializeAs.Xml:
                    StringReader reader = new StringReader(attValue);
                    XmlSerializer serializer = SettingsXmlSerializerCache.Create(type);
                    return serializer.Deserialize(reader);
                case SettingsSerializeAs.Binary:
                    byte[] buffer = Convert.FromBase64String(attValue);
                    MemoryStream stream = null;
                    try {
                        stream = new MemoryStream(buffer);
                        stream.Position = 0L;
                        return new BinaryFormatter().Deserialize(stream);
                    } finally {
                        if (stream != null) {
                            stream.Close();
                        }
                    }
                default:
                    return null;
            }
        }
        
        /// <summary>
        /// For String settings this reads the text of the value element. A missing setting node
        /// makes the lookup throw, and the catch returns the default text, or an empty string when
        /// there is no default. For other modes the catch calls ReadXmlSetting again, so a second
        /// failure there reaches the caller, where Load's catch handles it.
        /// </summary>
        private object FillSettings(SettingsProperty setProp) {
            try {
                if (setProp.SerializeAs.ToString() == "String") {
                    return XMLConfig.SelectSingleNode("//setting[@name='" + setProp.Name + "']").FirstChild.InnerText;
                }
                return ReadXmlSetting(setProp);
            } catch {
                if (setProp.DefaultValue == null) {
                    return "";
                }
                if (setProp.SerializeAs.ToString() == "String") {
                    return setProp.DefaultValue.ToString();
                }
                return ReadXmlSetting(setProp);
            }
        }
        
        /// <summary>
        /// StringCollection is read as a serialized string array from the inner XML of the value
        /// element and copied into a new collection. Other types are deserialized with
        /// XmlSerializer from the same inner XML, and a missing node or empty setting yields null.
        /// </summary>
        private object ReadXmlSetting(SettingsProperty setProp) {
            if (setProp.PropertyType.ToString() == "System.Collections.Specialized.StringCollection") {
                string innerXml = XMLConfig.SelectSingleNode("//setting[@name='" + setProp.Name + "']").FirstChild.InnerXml;
                XmlSerializer arraySerializer = SettingsXmlSerializerCache.Create(typeof(string[]));
                string[] items = (string[])arraySerializer.Deserialize(new XmlTextReader(innerXml, XmlNodeType.Element, null));
                StringCollection collection = new StringCollection();
                collection.AddRange(items);
                return collection;
            }
            XmlNode node = XMLConfig.SelectSingleNode("//setting[@name='" + setProp.Name + "']");
            if (node != null && node.FirstChild != null) {
                string xml = node.FirstChild.InnerXml;
                using (XmlTextReader reader = new XmlTextReader(xml, XmlNodeType.Element, null)) {
                    XmlSerializer serializer = SettingsXmlSerializerCache.Create(setProp.PropertyType);
                    return serializer.Deserialize(reader);
                }
            }
            return null;
        }
        
        /// <summary>
        /// Rewrites the whole file from the current values instead of editing the cached document.
        /// It writes configuration/userSettings/application-node/setting elements, each with name
        /// and serializeAs attributes and a value child. The cached document is not updated here;
        /// Load reloads it from disk.
        /// </summary>
        private void SaveSettings() {
            XmlTextWriter writer = new XmlTextWriter(ConfigFilePath, Encoding.UTF8);
            writer.WriteStartDocument();
            writer.WriteStartElement(XML_ROOT);
            writer.WriteStartElement(USER_NODE);
            writer.WriteStartElement(APP_NODE);
            foreach (SettingsPropertyValue value in PropertyValues) {
                writer.WriteStartElement("setting");
                writer.WriteAttributeString("name", value.Name);
                if (value.Property.SerializeAs.ToString() == "String") {
                    writer.WriteAttributeString("serializeAs", "String");
                    writer.WriteStartElement("value");
                    // String values are written from their serialized form, and a null one becomes
                    // an empty value element.
                    string text = value.SerializedValue == null ? string.Empty : value.SerializedValue.ToString();
                    // The Pin setting is stored Base64-encoded. Text that already parses as Base64
                    // is written unchanged, so a value read back from the file is not encoded a
                    // second time.
                    if (value.Name == "Pin") {
                        if (global::QualaZo.Properties.GalroliaSettings.IsBase64String(text)) {
                            writer.WriteValue(text);
                        } else {
                            writer.WriteValue(global::QualaZo.Properties.GalroliaSettings.Base64Encode(text));
                        }
                    } else {
                        writer.WriteValue(text);
                    }
                    writer.WriteEndElement();
                } else if (value.Property.SerializeAs.ToString() == "Binary") {
                    writer.WriteAttributeString("serializeAs", "Binary");
                    writer.WriteStartElement("value");
                    // A null Binary value leaves the value element empty.
                    if (this[value.Property.Name] != null) {
                        MemoryStream stream = new MemoryStream();
                        BinaryFormatter formatter = new BinaryFormatter();
                        formatter.Serialize(stream, this[value.Property.Name]);
                        stream.Position = 0L;
                        // The binary stream is written as Base64 text, so the bytes are kept as
                        // they are.
                        writer.WriteString(Convert.ToBase64String(stream.ToArray()));
                    }
                    writer.WriteEndElement();
                } else {
                    writer.WriteAttributeString("serializeAs", "Xml");
                    writer.WriteStartElement("value");
                    XmlSerializer serializer = SettingsXmlSerializerCache.Create(value.Property.PropertyType);
                    StringBuilder builder = new StringBuilder();
                    // An XmlWriter backed by a StringBuilder emits a utf-16 declaration. The
                    // declaration is stripped so the fragment can be embedded raw inside the UTF-8
                    // file.
                    XmlWriter xmlWriter = XmlWriter.Create(builder);
                    serializer.Serialize(xmlWriter, this[value.Property.Name]);
                    xmlWriter.Close();
                    writer.WriteRaw(builder.ToString().Replace("<?xml version=\"1.0\" encoding=\"utf-16\"?>", ""));
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteEndDocument();
            writer.Close();
        }
        
        /// <summary>
        /// Throws SettingsPropertyNotFoundException, rather than returning null, when the
        /// collections are missing or empty or the name is unknown.
        /// </summary>
        private object GetPropertyValueByName(string propertyName) {
            if (Properties == null || _PropertyValues == null || Properties.Count == 0) throw new SettingsPropertyNotFoundException("SettingsPropertyNotFound");
            SettingsProperty property = Properties[propertyName];
            if (property == null) throw new SettingsPropertyNotFoundException("SettingsPropertyNotFound");
            SettingsPropertyValue value = _PropertyValues[propertyName];
            if (value == null) throw new SettingsPropertyNotFoundException("SettingsPropertyNotFound");
            return value.PropertyValue;
        }
        
        /// <summary>
        /// Checks run in order: known name, not read-only, then type. Null passes the type check
        /// for any property type.
        /// </summary>
        private void SetPropertyValueByName(string propertyName, object propertyValue) {
            if (Properties == null || _PropertyValues == null || Properties.Count == 0) throw new SettingsPropertyNotFoundException("SettingsPropertyNotFound");
            SettingsProperty property = Properties[propertyName];
            if (property == null) throw new SettingsPropertyNotFoundException("SettingsPropertyNotFound");
            if (property.IsReadOnly) throw new SettingsPropertyIsReadOnlyException("SettingsPropertyReadOnly");
            if (propertyValue != null && !property.PropertyType.IsInstanceOfType(propertyValue)) throw new SettingsPropertyWrongTypeException("SettingsPropertyWrongType");
            SettingsPropertyValue value = _PropertyValues[propertyName];
            if (value == null) throw new SettingsPropertyNotFoundException("SettingsPropertyValueNotFound");
            value.PropertyValue = propertyValue;
        }
        
        public object this[string propertyName] {
            get {
                object syncRoot = new object();
                lock (syncRoot) {
                    return GetPropertyValueByName(propertyName);
                }
            }
            // SettingChanging handlers see the proposed value and may cancel. On cancel nothing is
            // stored, no PropertyChanged is raised and the change flag stays as it was. Exceptions
            // from the checks in SetPropertyValueByName propagate before PropertyChanged is raised
            // or the flag is set.
            set {
                SettingChangingEventArgs args = new SettingChangingEventArgs(propertyName, GetType().FullName, string.Empty, value, false);
                OnSettingChanging(this, args);
                if (!args.Cancel) {
                    SetPropertyValueByName(propertyName, value);
                    OnPropertyChanged(this, new PropertyChangedEventArgs(propertyName));
                    wasChange = true;
                }
            }
        }
        
        /// <summary>
        /// Each On method raises its event with this instance as sender, whatever sender is passed
        /// in; derived classes can override them to intercept the events.
        /// </summary>
        protected virtual void OnSettingChanging(object sender, SettingChangingEventArgs e) {
            if (SettingChanging != null) {
                SettingChanging(this, e);
            }
        }
        
        protected virtual void OnPropertyChanged(object sender, PropertyChangedEventArgs e) {
            if (PropertyChanged != null) {
                PropertyChanged(this, e);
            }
        }
        
        protected virtual void OnSettingsLoaded(object sender, SettingsLoadedEventArgs e) {
            if (SettingsLoaded != null) {
                SettingsLoaded(this, e);
            }
        }
        
        protected virtual void OnSettingsSaving(object sender, CancelEventArgs e) {
            if (SettingsSaving != null) {
                SettingsSaving(this, e);
            }
        }
    }
}
