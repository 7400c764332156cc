/*
 * Parses the rate window's JSON config with RZ_JSONParser and checks three things: each JSON field
 * lands in its field, such as CrossInt1333 in crossInt; absent fields keep their defaults; and
 * text that is not JSON yields null.
 */
using UnityEngine;
using Xunit;

public class RateConfigTests
{
    [Fact]
    public void ParsesEveryFieldOfTheConfig()
    {
        Engine.Reset();
        var d = RZ_JSONParser.JSONParse("{\"FileVersion\":\"2.0.0\",\"AppVersion\":\"1.4.0\",\"IsRateThisApp\":false,\"FirstRate\":3,\"ViewRate\":6,"
            + "\"CrossInt1333\":[5,4,3,2,1],\"IsLockItem\":true,\"RateType\":2,\"TypeOfCross\":0,\"IsBorderCross\":false}");
        Assert.Equal("2.0.0", d.fileVersion);
        Assert.Equal("1.4.0", d.appVersion);
        Assert.False(d.isRateThisApp);
        Assert.Equal(3, d.firstRate);
        Assert.Equal(6, d.viewRate);
        Assert.Equal(new[] { 5, 4, 3, 2, 1 }, d.crossInt);
        Assert.True(d.isLockItem);
        Assert.Equal(2, d.rateType);
        Assert.Equal(0, d.typeOfCross);
        Assert.False(d.isBorderCross);
    }

    [Fact]
    public void MissingFieldsKeepTheDefaultsAndTextThatIsNotJsonGivesNull()
    {
        Engine.Reset();
        var d = RZ_JSONParser.JSONParse("{\"ViewRate\":7}");
        Assert.Equal(7, d.viewRate);
        // Absent fields default to five zeros for crossInt and to 1 for rateType.
        Assert.Equal(new[] { 0, 0, 0, 0, 0 }, d.crossInt);
        Assert.Equal(1, d.rateType);
        Assert.Null(RZ_JSONParser.JSONParse("<html>502 Bad Gateway</html>"));
    }
}
