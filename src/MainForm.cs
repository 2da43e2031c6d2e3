/*
 * Builds the main window: a read-only output box filling the window, a multiline input box at the
 * bottom, and a top row of buttons and a checkbox. Each button is wired to a method of one shared
 * TextOpe instance. Before the window is shown, the constructor loads the dictionary files and
 * classifies the nouns, so every button acts on prepared lists. Text reaches the output only
 * through the static tprint and tprintln methods. The input box supplies either templates or
 * dictionary lines, depending on the button pressed.
 */
namespace LoonyWriterA
{
    using System;
    using System.Windows.Forms;

    public class MainForm : Form
    {
        /// <summary>
        /// Static so tprint and tprintln need no form reference; each new MainForm replaces it, so
        /// output goes to the most recently built form.
        /// </summary>
        private static TextBox outputBox;
        private TextOpe textOpe = new TextOpe();
        private FlowLayoutPanel buttonPanel = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
        private CheckBox randomCheckBox = new CheckBox { Name = "randomCheckBox", Text = "ランダム", Checked = true };
        private TextBox inputBox = new TextBox
        {
            Name = "inputBox",
            Multiline = true,
            AcceptsTab = true,
            ScrollBars = ScrollBars.Vertical,
            Dock = DockStyle.Bottom,
            Height = 100,
        };

        public MainForm()
        {
            this.Text = "支離滅裂作家";
            this.Width = 640;
            this.Height = 480;
            outputBox = new TextBox
            {
                Name = "outputBox",
                Multiline = true,
                ReadOnly = true,
                ScrollBars = ScrollBars.Vertical,
                Dock = DockStyle.Fill,
            };
            // Added first because WinForms docks controls in reverse collection order, so the Fill
            // box gets only the space the later Bottom and Top controls leave.
            this.Controls.Add(outputBox);
            this.Controls.Add(this.inputBox);
            this.Controls.Add(this.buttonPanel);
            this.addButton("makeButton", "文章を作る", () => this.textOpe.createKaiwa());
            // Fires only on a change, so the starting value of isRandom comes from TextOpe itself,
            // not from this checkbox.
            this.randomCheckBox.CheckedChanged += (sender, e) => this.textOpe.isRandom = this.randomCheckBox.Checked;
            this.buttonPanel.Controls.Add(this.randomCheckBox);
            // Lines is read at click time, so the current input text is used each time.
            this.addButton("reibunButton", "例文を使う", () => this.textOpe.changeReibun(this.inputBox.Lines));
            this.addButton("nounListButton", "名詞一覧", () => this.textOpe.showNounClassList());
            this.addButton("selfDicButton", "自作辞書", this.useSelfDic);
            // Load first, then classify; useSelfDic repeats the same pair after adding nouns.
            this.textOpe.readBinaryFiles();
            this.textOpe.nounClassifiedByType();
        }

        /// <summary>
        /// Throws if no MainForm has been constructed yet, since outputBox is still null.
        /// </summary>
        public static void tprint(string str)
        {
            outputBox.AppendText(str);
        }

        public static void tprintln(string str)
        {
            outputBox.AppendText(str + Environment.NewLine);
        }

        private void addButton(string name, string text, Action action)
        {
            var button = new Button { Name = name, Text = text, AutoSize = true };
            // The lambda captures action, so each button runs its own action.
            button.Click += (sender, e) => action();
            this.buttonPanel.Controls.Add(button);
        }

        private void useSelfDic()
        {
            this.textOpe.clearAllDicLists();
            this.textOpe.readBinaryFiles();
            this.textOpe.isSelfDic = true;
            foreach (var line in this.inputBox.Lines)
            {
                // Empty lines are skipped; a line such as a word, a tab and a type becomes one
                // noun.
                if (line.Length > 0)
                {
                    this.textOpe.makeNounObject(line);
                }
            }
            this.textOpe.nounClassifiedByType();
            // clearAllDicLists returned to random mode.
            this.randomCheckBox.Checked = true;
        }
    }
}
