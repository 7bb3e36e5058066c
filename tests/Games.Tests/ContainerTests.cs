using System.IO;
using _Core;
using Xunit;

namespace Games.Tests
{
    public class ContainerTests
    {
        [Fact]
        public void VariantContainerWritesAndReadsBackThroughIStorageUser()
        {
            VariantContainer saved = new VariantContainer();
            saved.Set(VariantCommonNames.Supplies, new Variant(7));
            saved.Set("capturedZone", new Variant(true));
            saved.Set("name", new Variant("Campaign0"));

            MemoryStream stream = new MemoryStream();
            using (StreamWriter writer = new StreamWriter(stream, System.Text.Encoding.UTF8, 1024, true))
                saved.Write(writer);
            stream.Position = 0;

            VariantContainer loaded = new VariantContainer();
            loaded.Set("stale", new Variant(1));
            using (StreamReader reader = new StreamReader(stream))
                loaded.Read(reader);

            Assert.Equal(7, loaded.GetInt(VariantCommonNames.Supplies));
            Assert.True(loaded.GetBool("capturedZone"));
            Assert.Equal("Campaign0", loaded.GetString("name"));
            Assert.False(loaded.ContainsKey("stale"));
            Assert.Null(loaded.Get("missing"));
        }
    }
}
