using SupportLibrary.Enum;
using SupportLibrary.Time;
using Xunit;

namespace Tests
{
    public class SupportLibraryTests
    {
        [Fact]
        public void GetEnumByNameMatchesExactNamesOnly()
        {
            Assert.Equal(cTime.eDeltaFormat.MILLISECOND, cEnum.GetEnum(typeof(cTime.eDeltaFormat), "MILLISECOND"));
            Assert.Null(cEnum.GetEnum(typeof(cTime.eDeltaFormat), "millisecond"));
        }
    }
}
