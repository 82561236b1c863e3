/*
 * Reads the citation, charge, warning and dialogue catalogs from the Config folder and logs how
 * many groups each holds. Unlike DatabaseService, it never writes them back or keeps a backup, so
 * a bad file only leaves that catalog empty until the next load.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using BCJusticeFramework.Core;
using BCJusticeFramework.Models;

namespace BCJusticeFramework.Services
{
    public sealed class XmlCatalogService
    {
        private readonly BCJFPaths _paths;
        private readonly BCJFLogger _log;

        /// <summary>
        /// These start as empty catalogs, so readers see no groups rather than null before LoadAll
        /// runs.
        /// </summary>
        public CitationCatalog Citations { get; private set; } = new CitationCatalog();
        public ChargeCatalog Charges { get; private set; } = new ChargeCatalog();
        public WarningCatalog Warnings { get; private set; } = new WarningCatalog();
        public DialogueCatalog Dialogue { get; private set; } = new DialogueCatalog();

        public XmlCatalogService(BCJFPaths paths, BCJFLogger log)
        {
            _paths = paths;
            _log = log;
        }

        public void LoadAll()
        {
            Citations = Load<CitationCatalog>(_paths.CitationsXml) ?? new CitationCatalog();
            Charges = Load<ChargeCatalog>(_paths.ChargesXml) ?? new ChargeCatalog();
            Warnings = Load<WarningCatalog>(_paths.WarningsXml) ?? new WarningCatalog();
            Dialogue = Load<DialogueCatalog>(_paths.DialogueXml) ?? new DialogueCatalog();
            _log.Info(string.Format("Loaded XML catalogs. Citation groups: {0}, Charge groups: {1}, Warning citation groups: {2}, Warning charge groups: {3}, Dialogue categories: {4}", Citations.Groups.Count, Charges.Groups.Count, Warnings.CitationGroups.Count, Warnings.ChargeGroups.Count, Dialogue.Categories.Count));
        }

        private T Load<T>(string path) where T : class
        {
            try
            {
                // A missing file throws here and is logged as a warning like any parse error; the
                // caller then substitutes an empty catalog.
                using (FileStream fs = File.OpenRead(path))
                {
                    XmlSerializer ser = new XmlSerializer(typeof(T));
                    return ser.Deserialize(fs) as T;
                }
            }
            catch (Exception ex)
            {
                _log.Warn("XML load failed for " + path + ": " + ex.Message);
                return null;
            }
        }
    }
}
