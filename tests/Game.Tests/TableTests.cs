/*
 * Feeds rows to DBReaders through TextAssets, then reads them back through the static lookups of
 * DataString, DataBadWord and DataLord and through HangulJongsungChecker. The strings table read
 * is the shared GameData.Instance.mString, reloaded by each test that needs it.
 */
using UnityEngine;
using Xunit;

// Rows as the DBReaders take them, and the texts of the strings table as the UI asks for them.
public class TableTests
{
    [Fact]
    public void RowsAreCleanedAndCheckedBeforeTheyReachATable()
    {
        new DBReaderString(GameData.Instance.mString).Load(new TextAsset(
            "T_EMPTY|NULL\r\nNULL|first field\r\nT_WIDE|a|b\r\nT_LAST|end\r\n"));
        // A NULL field after the key reads back as "0", while a NULL key stays "NULL".
        Assert.Equal("0", DataString.Get("T_EMPTY"));
        Assert.True(DataString.Contain("NULL"));
        // The three-field row is left out.
        Assert.False(DataString.Contain("T_WIDE"));
        Assert.Equal("end", DataString.Get("T_LAST"));

        // A reader without a column check: a blank line would add "" and match every text.
        new DBReaderBadWord(new DataBadWord()).Load(new TextAsset("Darn\r\n\r\n"));
        // The match is case-blind and finds the word inside a longer text.
        Assert.True(DataBadWord.hasBadWord("oh DARN"));
        Assert.False(DataBadWord.hasBadWord("hello"));
    }

    [Fact]
    public void LordRowsMarkedDeletedAreLeftOutOfTheLordChoice()
    {
        var lords = new DataLord();
        new DBReaderLord(lords).Load(new TextAsset(
            "1000|1|1|1|0|Lord A|60|0|0|100|0|0|0|1001|Kept|0\r\n1009|2|1|2|0|Lord Z|60|0|0|100|0|0|0|1002|Gone|D\r\n"));
        // The row ending in "D" is dropped.
        Assert.Equal(new[] { 1000 }, lords.toList().ConvertAll(l => l.lordInfoNo));
        Assert.Equal(1001, lords.GetLord(1000).ippn_hero_info_no);
    }

    [Fact]
    public void TextsFillTheirPlaceholdersAndPickTheKoreanParticle()
    {
        new DBReaderString(GameData.Instance.mString).Load(new TextAsset(
            "T_JOIN|<>NAME<> joined channel <>CH<>, welcome <>NAME<>\nJONGSUNG_EUL|을\nJONGSUNG_REUL|를\n"));
        // Each placeholder is replaced at every place it occurs, and the int is written as text.
        Assert.Equal("Kim joined channel 3, welcome Kim", DataString.Get("T_JOIN", "<>NAME<>", "Kim", "<>CH<>", 3));
        // A key that is not in the table comes back as itself.
        Assert.Equal("T_NOT_IN_TABLE", DataString.Get("T_NOT_IN_TABLE"));

        // "사람" ends in a final consonant, so it takes 을; "사과" ends in a vowel, so it takes 를.
        Assert.Equal("을", HangulJongsungChecker.Get("사람", EHangulJongsungChecker.Eul_Reul));
        Assert.Equal("를", HangulJongsungChecker.Get("사과", EHangulJongsungChecker.Eul_Reul));
    }
}
