/*
 * Drives a real MainForm through its named controls: the tests fill the input box, click buttons
 * with PerformClick and read back the output box's lines. xUnit creates a new class instance per
 * test, so each test gets a fresh form, shown in the constructor and disposed after the test. The
 * expectations rely on the shipped dictionary files holding exactly the nouns listed in the
 * noun-list test.
 */
namespace LoonyWriterA.Tests
{
    using System;
    using System.Linq;
    using System.Windows.Forms;
    using Xunit;

    // The window's output box is static, so every test that uses the window stays in this class.
    public class MainFormTests : IDisposable
    {
        /// <summary>
        /// Regex alternations of the words a slot may yield; lastNounList matches the nouns in list
        /// 6, the last shipped noun list.
        /// </summary>
        private const string adverbs = "(ゆっくり|とても|突然)";
        private const string adjectives = "(赤い|大きい|眠い)";
        private const string lastNounList = "(三|静か|もの|申し訳|さん|こと)";
        private MainForm form = new MainForm();

        public MainFormTests()
        {
            this.form.Show();
        }

        public void Dispose()
        {
            this.form.Dispose();
        }

        private Control find(string name)
        {
            // Searches child controls too, so buttons inside the panel are found; throws if the
            // name is absent.
            return this.form.Controls.Find(name, true)[0];
        }

        private void click(string name, int times = 1)
        {
            for (var i = 0; i < times; ++i)
            {
                ((Button)this.find(name)).PerformClick();
            }
        }

        // The output's lines from the given one on, less the empty one after the last line break.
        private string[] output(int from = 0)
        {
            // Splits on \n and trims \r, so "a\r\nb\r\n" gives "a", "b" and a trailing "".
            var lines = this.find("outputBox").Text.Split('\n').Select(line => line.TrimEnd('\r')).ToArray();
            // Counting from 1 skips the title line; the final empty element is always dropped.
            return lines.Skip(from).Take(lines.Length - 1 - from).ToArray();
        }

        private void useTemplates(params string[] templates)
        {
            ((TextBox)this.find("inputBox")).Lines = templates;
            this.click("reibunButton");
        }

        private string[] makeFrom(string template)
        {
            this.useTemplates(template);
            // Counts the existing lines so that only what this click adds is returned.
            var before = this.output().Length;
            this.click("makeButton");
            return this.output(before);
        }

        [Fact]
        public void startShowsTitleAndClickMakesSentenceFromShippedDictionaries()
        {
            this.click("makeButton");
            var lines = this.output();
            Assert.Equal(2, lines.Length);
            Assert.Equal("支離滅裂作家", lines[0]);
            // No template markers may survive into the sentence.
            Assert.Matches("^[^\\\\<>;+]+。$", lines[1]);
            Assert.Matches("(彼|机|今日|勉強|東京|御)", lines[1]);
        }

        [Fact]
        public void templateSlotsEscapesAndBadSlots()
        {
            Assert.Equal(new[] { "彼は" }, this.makeFrom("\\<1;1>は"));
            Assert.Matches("^" + adverbs + "$", this.makeFrom("\\<2;1>").Single());
            Assert.Matches("^" + adjectives + "$", this.makeFrom("\\<3;5>").Single());
            Assert.Equal(new[] { "「あ」" }, this.makeFrom("\\「あ\\」"));
            // A slot with an unusable kind prints its own text followed by an extra empty line.
            Assert.Equal(new[] { "あ4 + 1", "" }, this.makeFrom("あ\\<4;2>"));
            // An unclosed slot is kept as literal text with the escape and bracket removed.
            Assert.Equal(new[] { "あ1;1" }, this.makeFrom("あ\\<1;1"));
        }

        [Fact]
        public void sequentialModeTakesEveryTemplateInTurn()
        {
            ((CheckBox)this.find("randomCheckBox")).Checked = false;
            this.useTemplates("い", "ろ", "は");
            // Four clicks over three templates wrap back to the first one.
            this.click("makeButton", 4);
            Assert.Equal(new[] { "い", "ろ", "は", "い" }, this.output(1));
            // New templates start again from the first, even when the old position lies past them.
            this.useTemplates("に");
            this.click("makeButton");
            Assert.Equal("に", this.output().Last());
        }

        [Fact]
        public void ownTemplatesAreUsedAndEmptyLinesSkipped()
        {
            // Only the non-empty template exists, so all ten random picks use it.
            this.useTemplates("", "\\<1;1>は\\<3;1>", "");
            this.click("makeButton", 10);
            Assert.All(this.output(1), line => Assert.Matches("^彼は" + adjectives + "$", line));
        }

        [Fact]
        public void nounListShowsShippedNounsInSevenLists()
        {
            this.click("nounListButton");
            Assert.Equal(
                new[] { "0: 彼", "1: 机", "2: 今日", "3: 勉強", "4: 東京", "5: 御", "6: 三", "6: 静か", "6: もの", "6: 申し訳", "6: さん", "6: こと" },
                this.output(1));
        }

        [Fact]
        public void userDictionaryAddsNounsInTwelveListsAndReturnsToRandom()
        {
            var randomCheckBox = (CheckBox)this.find("randomCheckBox");
            randomCheckBox.Checked = false;
            ((TextBox)this.find("inputBox")).Text = "ねこ\t接尾\r\n";
            this.click("selfDicButton");
            this.click("nounListButton");
            // Skips the title and the line printed before the noun list.
            var lines = this.output(2);
            Assert.Contains("10: ねこ", lines);
            // The user dictionary grows the lists from 0–6 to 0–11.
            Assert.Equal("11: こと", lines.Last());
            Assert.True(randomCheckBox.Checked);
        }

        [Fact]
        public void nounKindOutOfRangeFallsBackToFirstOrLastList()
        {
            // Kind 0 falls below the range and uses the first list; 99 lies past it and uses the
            // last list.
            Assert.Equal(new[] { "彼" }, this.makeFrom("\\<1;0>"));
            Assert.Matches("^" + lastNounList + "$", this.makeFrom("\\<1;99>").Single());
        }
    }
}
