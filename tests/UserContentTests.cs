/*
 * Checks how DynamicContent and SaverLoader keep the user content JSON in usercontentdata.json
 * under the persistent data path and in PlayerPrefs under usercontentdata, and how
 * JsonContentInfoParser reads FileVersion and AppVersion back.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class UserContentTests
{
    const string Json = "{\"FileVersion\":\"1.0.0\",\"AppVersion\":\"1.3.0\"}";

    static string FileText()
    {
        // The text is trimmed, so leading or trailing whitespace in the file, such as a final
        // newline, does not affect the comparison.
        return File.ReadAllText(Path.Combine(Application.persistentDataPath, "usercontentdata.json")).Trim();
    }

    [Fact]
    public void DynamicContentSavesTheUserContentAndReadsItBack()
    {
        Engine.Reset();
        new GameObject("content").AddComponent<DynamicContent>();
        Assert.Equal(Json, FileText());
        Assert.Equal(Json, PlayerPrefs.GetString("usercontentdata"));
        var data = JsonContentInfoParser.ParseInfo(SaverLoader.LoadData("usercontentdata"));
        Assert.Equal("1.0.0", data.fileVersion);
        Assert.Equal("1.3.0", data.appVersion);
    }

    [Fact]
    public void AnExistingFileIsKeptUnlessReplaced()
    {
        Engine.Reset();
        const string old = "{\"AppVersion\":\"0.9\"}";
        // The argument true replaces the file. DynamicContent is then expected to leave the file
        // as it is.
        Assert.True(SaverLoader.SaveData(old, "usercontentdata", true));
        new GameObject("content").AddComponent<DynamicContent>();
        Assert.Equal(old, FileText());
        Assert.Equal("0.9", JsonContentInfoParser.ParseInfo(SaverLoader.LoadData("usercontentdata")).appVersion);

        Assert.True(SaverLoader.SaveData(Json, "usercontentdata", true));
        Assert.Equal(Json, FileText());
        Assert.Equal(Json, PlayerPrefs.GetString("usercontentdata"));
    }

    // Without the file, PlayerPrefs hold the content: it is read from there and written back to the file.
    [Fact]
    public void PlayerPrefsStandInForAMissingFile()
    {
        Engine.Reset();
        // With neither a file nor a PlayerPrefs entry, LoadData gives null.
        Assert.Null(SaverLoader.LoadData("usercontentdata"));
        const string kept = "{\"AppVersion\":\"1.1.0\"}";
        PlayerPrefs.SetString("usercontentdata", kept);
        Assert.Equal(kept, SaverLoader.LoadData("usercontentdata"));
        new GameObject("content").AddComponent<DynamicContent>();
        Assert.Equal(kept, FileText());
    }
}
