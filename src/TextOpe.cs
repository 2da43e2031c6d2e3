/*
 * Builds sentences by filling placeholders in template lines with random words from word lists,
 * and writes the result through MainForm. readBinaryFiles loads the template lines and the word
 * lists, or changeReibun replaces the template lines. nounClassifiedByType must run before
 * createKaiwa, because it sorts the loaded nouns into the nclassList buckets that getWord draws
 * from. createKaiwa picks a line, parseLine splits it into literal pieces and placeholder pieces
 * in bsetsList, and insertWords prints each piece with placeholders swapped for words.
 * clearAllDicLists empties all lists so loading and classifying can start again.
 */
namespace LoonyWriterA
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;

    public class TextOpe
    {
        /// <summary>
        /// Set by createKaiwa for each chosen line; when true, insertWords prints "、" after the
        /// first piece.
        /// </summary>
        private bool lineFlag = false;
        /// <summary>
        /// A noun's type string is matched against these entries, and the matching position picks
        /// its bucket in nclassList.
        /// </summary>
        private readonly string[] types =
            new[] { "代名詞", "一般", "副詞可能", "サ変接続", "固有名詞", "名詞接続", "数", "形容動詞語幹", "自立", "ナイ形容詞語幹", "接尾", "非自立" };
        private readonly string[] hinshies = new[] { "名詞", "形容詞", "副詞" };

        public List<string> lineList = new List<string>();
        public List<NounObj> nobjList = new List<NounObj>();
        public List<string> fukuList = new List<string>();
        public List<string> keiyoList = new List<string>();
        public List<List<string>> nclassList = new List<List<string>>();

        private Random rnd = new Random();
        /// <summary>
        /// Pieces of the current line from parseLine: literal text, or a placeholder stored as
        /// "\&lt;" plus its text.
        /// </summary>
        private List<string> bsetsList = new List<string>();

        public bool isRandom = true;
        /// <summary>
        /// Next line to use when isRandom is false; it wraps to 0 once it reaches lineList.Count.
        /// </summary>
        private int lineListIndex = 0;
        /// <summary>
        /// When false, nounClassifiedByType makes 7 buckets and sends type indexes 6 and above to
        /// bucket 6; when true, it makes one bucket per entry in types.
        /// </summary>
        public bool isSelfDic = false;

        public TextOpe()
        {
        }

        /// <summary>
        /// Replaces the template lines with the non-null, non-empty entries of strs and restarts
        /// sequential order from the first line.
        /// </summary>
        public void changeReibun(string[] strs)
        {
            this.lineList.Clear();
            this.lineListIndex = 0;
            for (var i = 0; i < strs.Length; ++i)
            {
                var s = strs[i];
                if (s != null && s.Length > 0)
                {
                    this.lineList.Add(s);
                }
            }
        }
        //文章を作る
        public void createKaiwa()
        {
            // A random index is drawn even in sequential mode, where it is then replaced by
            // lineListIndex.
            var index = this.rnd.Next(this.lineList.Count);
            if (!this.isRandom)
            {
                index = this.lineListIndex++;
            }
            // The wrap check comes after the post-increment, so with 3 lines the sequential
            // indexes go 0, 1, 2, 0.
            if (this.lineListIndex >= this.lineList.Count)
            {
                this.lineListIndex = 0;
            }
            var line = this.lineList[index];
            // Lines at index 4970 or later get the comma after their first piece.
            if (index < 4970)
            {
                this.lineFlag = false;
            }
            else
            {
                this.lineFlag = true;
            }
            this.parseLine(line);
            this.insertWords();
        }

        private void insertWords()
        {
            var i = 0;
            foreach (var bset in this.bsetsList)
            {
                // Placeholder text is "hin;typ", for example "\<1;3" gives hin 1 and typ 2, which
                // draws from nclassList[2].
                if (bset.StartsWith("\\<"))
                {
                    var str1 = bset.Substring(2, bset.Length - 2); //括弧付けの削除
                    var strs = str1.Split(new[] { ';' } , StringSplitOptions.RemoveEmptyEntries) ; //品詞, 種類
                    var hin = Convert.ToInt32(strs[0]); //品詞
                    var typ = Convert.ToInt32(strs[1]) - 1; //種類
                    var str2 = this.getWord(hin, typ);
                    if (str2 != null)
                    {
                        tprint(str2);
                    }
                    else
                    {
                        // getWord returns null for any hin other than 1, 2 or 3, so the codes are
                        // printed instead of a word.
                        tprintln(hin + " + " + typ);
                    }
                }
                else
                {
                    tprint(bset);
                }
                if (this.lineFlag && i == 0)
                {
                    tprint("、");
                }
                ++i;
            }
            tprintln("");
        }

        /// <summary>
        /// Returns a random entry from the list that hin selects. For nouns, typ is clamped into
        /// the bucket range, so -1 becomes 0 and 20 becomes the last bucket.
        /// </summary>
        private string getWord(int hin, int typ)
        {
            String str = null ;
            switch (hin)
            {
                case 1:
                    if (typ < 0)
                    {
                        typ = 0 ;
                    }
                    if (typ > (nclassList.Count - 1))
                    {
                        typ = (nclassList.Count - 1);
                    }
                    var nclass = nclassList[typ]; //種類が同じ分類
                    str = nclass[rnd.Next(nclass.Count)];
                    break;
                case 2:
                    str = fukuList[rnd.Next(fukuList.Count)];
                    break;
                case 3:
                    str = keiyoList[rnd.Next(keiyoList.Count)];
                    break;
            }
            return str;
        }

        /// <summary>
        /// Three-state scanner. State 1 copies text, a backslash moves to state 2, and in state 2 a
        /// '&lt;' closes the pending text and opens a placeholder (state 3), which ends at '&gt;'.
        /// For example, "A\&lt;1;2&gt;B" gives "A", "\&lt;1;2", "B".
        /// </summary>
        private void parseLine(string str)
        {
            var sb = new StringBuilder();
            this.bsetsList.Clear();
            var charArray = str.ToCharArray();
            var state = 1 ;
            var i = 0;
            while (i < charArray.Length)
            {
                var c = charArray[i];
                switch (state)
                {
                    case 1:
                        state = this.parse1(c, sb);
                        break;
                    case 2:
                        state = this.parse2(c, sb);
                        break;
                    case 3:
                        state = this.parse3(c, sb);
                        break;
                }
                ++i;
            }
            // Trailing text is kept as a literal, including the contents of a placeholder that has
            // no closing '>', which then lose their marker.
            if (sb.Length > 0)
            {
                this.bsetsList.Add(sb.ToString());
            }
        }

        private int parse3(char c, StringBuilder sb)
        {
            if (c == '>')
            {
                bsetsList.Add("\\<" + sb.ToString());
                sb.Clear();
                return 1;
            }
            sb.Append(c);
            return 3;
        }

        private int parse2(char c, StringBuilder sb)
        {
            if (c == '<')
            {
                if (sb.Length > 0)
                {
                    this.bsetsList.Add(sb.ToString());
                    sb.Clear();
                }
                return 3;
            }
            // A second backslash is dropped and state 2 continues, so "\\<" still opens a
            // placeholder.
            if (c == '\\')
            {
                return 2;
            }
            // A backslash before any other character is dropped and that character is kept.
            sb.Append(c);
            return 1;
        }

        private int parse1(char c, StringBuilder sb)
        {
            if (c == '\\')
            {
                return 2;
            }
            sb.Append(c);
            return 1;
        }

        /// <summary>
        /// Expects a tab-separated "word&lt;TAB&gt;type" line. Empty fields are removed before
        /// indexing, so the word and type are the first two non-empty fields.
        /// </summary>
        public void makeNounObject(string str)
        {
            var strs = str.Split(new[] { '\t' }, StringSplitOptions.RemoveEmptyEntries);
            var nobj = new NounObj();
            nobj.word = strs[0];
            nobj.type = strs[1];
            this.nobjList.Add(nobj);
        }

        private void readBinaryFile(string path, int id)
        {
            using (var br = new BinaryReader(File.Open(path, FileMode.Open)))
            {
                // Skips two 4-byte floats at the start of the file before reading the text.
                br.ReadSingle();
                br.ReadSingle();
                var sb = new StringBuilder();
                while (br.BaseStream.Position < br.BaseStream.Length)
                {
                    var c0 = br.ReadChar();
                    // Each stored character is one below the real one. The checked cast throws
                    // OverflowException if the stored character is U+FFFF.
                    var c1 = checked((Char)(c0 + 1));
                    // Every CR or LF ends an entry, so a CRLF pair also adds an empty entry, and
                    // text after the last line end is never added.
                    if (c1 == '\r' || c1 == '\n')
                    {
                        // id is the file's position in readBinaryFiles: 0 and 1 are template
                        // lines, 2 nouns, 3 the fuku list, 4 the keiyo list.
                        if (id == 0 || id == 1) this.lineList.Add(sb.ToString());
                        else
                        {
                            if (id == 2) { this.makeNounObject(sb.ToString()); }
                            else if (id == 3) { this.fukuList.Add(sb.ToString()); }
                            else if (id == 4) { this.keiyoList.Add(sb.ToString()); }
                        }
                        sb = new StringBuilder();
                    }
                    else sb.Append(c1);
                }
            }
        }

        public void clearAllDicLists()
        {
            this.isRandom = true;
            this.lineListIndex = 0;
            this.lineList.Clear();
            this.nobjList.Clear();
            this.fukuList.Clear();
            this.keiyoList.Clear();
            this.nclassList.Clear();
            this.bsetsList.Clear();
        }

        public void readBinaryFiles()
        {
            tprintln("支離滅裂作家");
            // Paths are relative to the current directory, and files that are missing are skipped.
            var strs = new[] { "LineObject.dat", "ReiObject.dat", "NLineObj.dat" , "FLineObj.dat" , "KLineObj.dat"  };
            for (var i = 0; i < strs.Length; ++i)
            {
                var path = strs[i];
                if (File.Exists(path))
                {
                    this.readBinaryFile(path, i);
                }
            }
        }

        public void nounClassifiedByType()
        {
            for (var i = 0; i < this.types.Length; ++i)
            {
                this.nclassList.Add(new List<string>());
                // Without isSelfDic, the break comes after the bucket for i = 6 is added, giving 7
                // buckets.
                if (!this.isSelfDic && i >= 6) break;
            }
            foreach (var nobj in this.nobjList)
            {
                for (var i = 0; i < this.types.Length; ++i)
                {
                    var str = this.types[i];
                    if (nobj.type.Equals(str))
                    {
                        if (!this.isSelfDic)
                        {
                            if (i < 6) nclassList[i].Add(nobj.word);
                            else this.nclassList[6].Add(nobj.word);
                        }
                        else this.nclassList[i].Add(nobj.word);
                        // Each noun goes into only its first matching bucket. Nouns whose type
                        // matches no entry are left out.
                        break;
                    }
                }
            }
        }

        public void showNounClassList()
        {
            for (var i = 0; i < this.nclassList.Count; ++i)
            {
                var nclass = this.nclassList[i];
                foreach (var noun in nclass)
                {
                    tprintln(i + ": " + noun);
                }
            }
        }

        /// <summary>
        /// Output goes through MainForm's static printing methods.
        /// </summary>
        private void tprintln(string str)
        {
            MainForm.tprintln(str);
        }

        private void tprint(string str)
        {
            MainForm.tprint(str);
        }
    }
}
