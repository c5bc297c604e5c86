/*
 * Builds the work parameter definitions graph by deserializing XML text held in the
 * WorkParametersTemplates string resource, parsing it afresh on every call.
 */
namespace Sage.PL.Handel.DALCommon.Repositories
{
    using Sage.PL.Handel.BusinessLayer.Entities;
    using Sage.PL.Handel.Interfaces.Repositories.WorkParameters;
    using System.IO;
    using System.Xml;
    using System.Xml.Serialization;


    /// <summary>
    /// Repozytorium definicji parametrów roboczych oparte na danych XML.
    /// </summary>
    public class WorkParameterDefinitionsRepository : IWorkParameterDefinitionsRepository
    {
        public WorkParametersGraph GetDefinitionsGraph()
        {
            using (var stringReader = new StringReader(XmlDataResoures.WorkParametersTemplates))
            using (var xmlReader = XmlReader.Create(stringReader))
            {
                var xmlSerializer = new XmlSerializer(typeof(WorkParametersGraph));
                // Malformed XML makes Deserialize throw an InvalidOperationException, which is not
                // caught here.
                var result = xmlSerializer.Deserialize(xmlReader);

                return result as WorkParametersGraph;
            }
        }
    }
}
