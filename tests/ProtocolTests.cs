using System;
using sheep.src;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace sheep.Tests
{
    public class ProtocolTests
    {
        [Fact]
        public void ProductLineGetFindsBoardNumbersOfItsList()
        {
            Assert.Equal("NX", ProductLine.Get(154).GetName());
            Assert.Null(ProductLine.Get(999));
        }

        [Fact]
        public void GetResponseShorterThanItsChannelCountThrows()
        {
            // two channels announced, one given: address 0x01000204, data length 1, header length 0, value 2
            int[] bytes = { 2, 0, 0x04, 0x02, 0x00, 0x01, 1, 0, 0, 0, 2 };
            Assert.Throws<InvalidOperationException>(() => new GetResponse(bytes));
        }
    }
}
