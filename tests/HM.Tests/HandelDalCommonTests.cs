/*
 * Tests the common data-access repositories: a grid layout saved to XML and read back, filters
 * kept in a JSON file under the current directory, the fixed price-rounding and recalculation
 * lists, and the work-parameter definitions loaded from an embedded XML. The assembly attribute
 * below runs every test in the assembly one at a time, so the tests that change the process-wide
 * current directory cannot disturb one another.
 */
using System;
using System.IO;
using System.Linq;
using Sage.PL.App.Interfaces.DynamicDataAccess;
using Sage.PL.Handel.Core.Interfaces.Plugins.Contractors;
using Sage.PL.Handel.DALCommon.Repositories;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace HM.Tests
{
    /// <summary>007_SagePLHandelDAL: grid layouts, filters, price options and work-parameter definitions.</summary>
    public class HandelDalCommonTests
    {
        [Fact]
        public void GridLayoutIsSavedToXmlAndReadBackWithoutTheIgnoredMembers()
        {
            // the repository writes beside the running exe: here the SDK's test host, not the program whose build makes Resources
            Directory.CreateDirectory(Path.Combine(Path.GetDirectoryName(Environment.GetCommandLineArgs()[0]), "Resources"));
            var repository = new ColumnDescriptionRepository();
            var description = new GridDescriptionDTO();
            description.Columns.Add(new ColumnDescription { FieldName = "Shortcut", FieldType = typeof(string) });

            repository.SaveDesciption("HM.Tests.Contractors", description);
            var read = repository.GetDescription("HM.Tests.Contractors");

            Assert.Equal("Shortcut", read.Columns.Single().FieldName);
            // FieldType was set before saving but comes back null, so the saved XML keeps the
            // column's name and drops its type.
            Assert.Null(read.Columns.Single().FieldType);
            // A key that was never saved gives null, not an empty description.
            Assert.Null(repository.GetDescription("HM.Tests.NoSuchGrid"));
        }

        [Fact]
        public void FiltersAreKeptInAJsonFileRefusingADuplicateNameAndDeletedByName()
        {
            // Each run gets a new directory under the temp path, so filters written by earlier
            // runs never reach this one.
            var directory = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "HM.Tests." + Guid.NewGuid()));
            var previous = Directory.GetCurrentDirectory();
            // The repository finds its file through the current directory, so the test switches
            // into its own directory and the finally block puts the old one back.
            Directory.SetCurrentDirectory(directory.FullName);
            try
            {
                var repository = new FilterRepository2JsonFile<ContractorsFilter>();
                repository.CreateFilter(new ContractorsFilter { Name = "Dłużnicy", QueryString = "Limit > 0" });
                // Assert.Throws matches the exact type, so the duplicate name must raise
                // System.Exception itself and not a subclass.
                Assert.Throws<Exception>(() => repository.CreateFilter(new ContractorsFilter { Name = "Dłużnicy" }));

                // A second instance reads the file, which shows that the first filter was written
                // out with its query text.
                var earlierCopy = new FilterRepository2JsonFile<ContractorsFilter>().GetFilters().Single();
                Assert.Equal("Limit > 0", earlierCopy.QueryString);

                repository.GetFilters();
                // The filter passed in comes from another instance, so the delete has to find it
                // by name and not by reference.
                repository.DeleteFilter(earlierCopy);

                // A third instance sees an empty list, so the delete was written back to the file.
                Assert.Empty(new FilterRepository2JsonFile<ContractorsFilter>().GetFilters());
            }
            finally
            {
                Directory.SetCurrentDirectory(previous);
            }
        }

        [Fact]
        public void PriceOptionLookupsListTheRoundingStepsAndRecalculationOptions()
        {
            var rounding = new PriceRoundingOptionsRepository().GetAll();
            var recalculation = new PriceRecalculationOptionsRepository().GetAll();

            // The rounding steps are powers of ten from 0.0001 up to 100, in ascending order.
            Assert.Equal(new[] { 0.0001M, 0.001M, 0.01M, 0.1M, 1M, 10M, 100M }, rounding.Select(o => o.Value));
            Assert.Equal(new[] { 0, 2, 3, 4, 5 }, recalculation.Select(o => o.Id));
            Assert.All(recalculation, o => Assert.True(o.Active));
        }

        [Fact]
        public void WorkParameterDefinitionsAreReadFromTheEmbeddedXml()
        {
            Assert.NotNull(new WorkParameterDefinitionsRepository().GetDefinitionsGraph());
        }
    }
}
