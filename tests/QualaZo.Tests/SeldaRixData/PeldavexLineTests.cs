/*
 * Tests PeldavexLine: a Serialize and Deserialize round trip keeps the id, button name, display
 * type and line list. Setting the display type raises a change under its own name only when the
 * value changes.
 */
using System.Collections.Generic;
using SeldaRix.Data;
using Xunit;

namespace QualaZo.Tests.SeldaRixData
{
    public class PeldavexLineTests
    {
        [Fact]
        public void DeserializeReadsWhatSerializeWrites()
        {
            var line = new PeldavexLine { Id = 3, ButtonName = "Sales", PeldavexLineDisplayType = (int)EPeldavexLineDisplayType.ListLast, LineList = new List<int> { 4, 7 } };
            var back = (PeldavexLine)line.Deserialize(line.Serialize());
            Assert.Equal(3, back.Id);
            Assert.Equal("Sales", back.ButtonName);
            // ListLast comes back as the integer 2.
            Assert.Equal(2, back.PeldavexLineDisplayType);
            Assert.Equal(new[] { 4, 7 }, back.LineList);
        }

        [Fact]
        public void DisplayTypeChangeIsRaisedUnderItsOwnName()
        {
            var line = new PeldavexLine();
            var names = new List<string>();
            line.PropertyChanged += (s, e) => names.Add(e.PropertyName);
            line.PeldavexLineDisplayType = (int)EPeldavexLineDisplayType.All;
            // The second, identical assignment raises nothing, so only one name is recorded.
            line.PeldavexLineDisplayType = (int)EPeldavexLineDisplayType.All;
            Assert.Equal(new[] { "PeldavexLineDisplayType" }, names);
        }
    }
}
