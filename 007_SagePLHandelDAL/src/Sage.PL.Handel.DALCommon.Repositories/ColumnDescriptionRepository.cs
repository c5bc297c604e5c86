namespace Sage.PL.Handel.DALCommon.Repositories {
    using Sage.PL.App.Interfaces.DynamicDataAccess;
    using Sage.PL.App.Interfaces.Repositories;
    using System;
    using System.IO;
    using System.Xml.Serialization;

    /// <summary>
    /// Repozytorium zapisu definicji wyświetlania za pomocą plików XML.
    /// </summary>
    public class ColumnDescriptionRepository : IColumnDescriptionNavigator
    {
        /// <summary>
        /// Informacje wykluczone z serializacji jako atrybuty XML.
        /// </summary>
        private XmlAttributeOverrides columnDescriptionAttributeOverrides;

        public ColumnDescriptionRepository()
        {
            columnDescriptionAttributeOverrides = new XmlAttributeOverrides();
            // Both Serialize and DeSerialize build their serializer from these overrides, so the
            // three converter and type properties are never written, and after loading they keep
            // their default values.
            columnDescriptionAttributeOverrides.Add(typeof(ColumnDescription), "FieldType", new XmlAttributes() { XmlIgnore = true });
            columnDescriptionAttributeOverrides.Add(typeof(ColumnDescription), "ContentConverter", new XmlAttributes() { XmlIgnore = true });
            columnDescriptionAttributeOverrides.Add(typeof(ColumnDescription), "HeaderConverter", new XmlAttributes() { XmlIgnore = true });
        }

        public GridDescriptionDTO GetDescription(string keyName)
        {
            var fileName = $"{keyName}.xml";

            return DeSerialize(fileName);
        }

        public void SaveDesciption(string keyName, GridDescriptionDTO gridDescription)
        {
            var fileName = $"{keyName}.xml";

            Serialize(fileName, gridDescription);
        }

        private string GetFilePath(string fileName)
        {
            // The file sits in a Resources folder beside the path in the first command-line
            // argument. The key goes into the file name unchanged, so separators in it move the
            // file.
            return Path.Combine(Path.GetDirectoryName(Environment.GetCommandLineArgs()[0]), "Resources", fileName);
        }

        /// <summary>
        /// Serializuje informacje o konfiguracji DataGridView do pliku XML.
        /// </summary>
        /// <param name="fileName">Nazwa pliku XML który przechowuje dane wersji.</param>
        /// <param name="columnDescriptionsDTO">Lista wersji konfiguracji.</param>
        private void Serialize(string fileName, GridDescriptionDTO columnDescriptionsDTO)
        {
            try
            {
                // FileMode.Create overwrites any earlier file for the same key. Any exception,
                // including a missing Resources folder, is swallowed, so the caller gets no sign
                // that the save failed.
                using (var writer = new StreamWriter(File.Open(GetFilePath(fileName), FileMode.Create)))
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(GridDescriptionDTO), columnDescriptionAttributeOverrides);
                    serializer.Serialize(writer, columnDescriptionsDTO);
                }
            }
            catch
            {
                //Po prostu nie serializuj.
            }
        }

        /// <summary>
        /// Deserializuje informacje o konfuguracji DataGridView z pliku XML.
        /// </summary>
        /// <param name="fileName">Nazwa pliku XML z danymi konfiguracji.</param>
        /// <returns>Nazwa nazwa konfiguracji DataGridView.</returns>
        private GridDescriptionDTO DeSerialize(string fileName)
        {
            GridDescriptionDTO result = null;

            try
            {
                // A missing, unreadable or malformed file gives null, so callers must treat null
                // as "no saved description".
                using (var reader = new StreamReader(File.Open(GetFilePath(fileName), FileMode.Open, FileAccess.Read)))
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(GridDescriptionDTO), columnDescriptionAttributeOverrides);
                    result = (GridDescriptionDTO)serializer.Deserialize(reader);
                }
            }
            catch
            {
                //Po prostu nie deserializuj.
                result = null;
            }

            return result;
        }
    }
}
