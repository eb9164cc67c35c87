/*
 * Checks how CharChooser maps letters to atlas texture offsets and logs a letter it can't place,
 * and where PaperDisplay.FormatText wraps a line.
 */
using UnityEngine;
using Xunit;

public class RuleTests : GameTest
{
    [Fact]
    public void CharChooserReadsTheAtlasRowByRowAndReportsALetterOutsideIt()
    {
        Scene.Load(null);
        CharChooser[] chars = Find<LoadingScreen>().chars;
        Host.Load();
        Assert.Equal(new Vector2(0.375f, 0.25f), chars[0].letter.material.mainTextureOffset);
        Assert.Equal(new Vector2(0.75f, 0f), chars[6].letter.material.mainTextureOffset);
        chars[0].Letter = 'z';
        Assert.Contains("character 'z' out of range of the atlas", output.ToString());
    }

    [Fact]
    public void FormatTextBreaksAfterTheWordThatPassesTheLineWidth()
    {
        Start();
        PaperDisplay paper = Find<PaperDisplay>();
        // The break falls after friend, the word that crosses the width, so a line may run past
        // it.
        paper.FormatText("hello there friend of mine");
        Assert.Equal("<material=1>hello there friend\nof mine </material>", paper.text.text);
    }
}
