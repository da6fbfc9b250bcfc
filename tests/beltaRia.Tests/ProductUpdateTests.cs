/*
 * Parses update lines of the form article-version, optionally followed by comma-separated
 * simulator entries, and checks which part lands in which property.
 */
using garneRix.DataModel;
using Xunit;

namespace beltaRia.Tests
{
    public class ProductUpdateTests
    {
        [Fact]
        public void UpdateLineGivesTheGeneralAndTheSimulatorVersion()
        {
            // the line forms named in ProductVersionUpdate, as ProdUpdates reads them
            ProductVersionUpdate three = new ProductVersionUpdate("1059-10.0.1281.0,fs9:9.1.00.0699,fsx:SP1");
            Assert.Equal("1059", three.ArticleNumber);
            Assert.Equal("10.0.1281.0", three.UndefVersion);
            Assert.Equal("9.1.00.0699", three.FS9Version);

            // A line with no fsx entry still yields the fs9 version.
            ProductVersionUpdate two = new ProductVersionUpdate("1060-1.0.0.3,fs9:8.0.889");
            Assert.Equal("1.0.0.3", two.UndefVersion);
            Assert.Equal("8.0.889", two.FS9Version);
            // Article and version alone still give the general version.
            Assert.Equal("1.0.0.3", new ProductVersionUpdate("1061-1.0.0.3").UndefVersion);
        }
    }
}
