/*
 * Static helpers for a Windows Forms program. They classify keys for keyboard navigation, parse
 * text into numbers leniently, pad or cut text to a byte width under a named encoding, and build
 * search conditions from space-separated terms. Others clean file names, split paths, set combo
 * boxes and check boxes, draw random numbers and pack int arrays into bytes. The class has no
 * fields, so no method depends on another having run first. Some methods share strings from
 * StringDecoder.tg by id: PadOrTruncateToBytes, GetTextRemainder and SanitizeFileName use one
 * filler string, and the Parse*Safe methods and IsValidNumberList share another.
 */
using System;
using System.Collections;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

sealed class Converter
{
    /// <summary>
    /// Each navigation test accepts the named key, its numeric keypad digit and the same top-row
    /// digit, in keypad layout: 8 up, 2 down, 4 left, 6 right, 9 page up, 3 page down, 7 home, 1
    /// end. A typed digit therefore also counts as a move. A Keys value that carries modifier flags
    /// matches no case.
    /// </summary>
    public static bool IsUpKey(Keys key)
    {
        switch (key) {case Keys.Up: case Keys.NumPad8: case Keys.D8: return true;}
        return false;
    }

    public static bool IsDownKey(Keys key)
    {
        switch (key) {case Keys.Down: case Keys.NumPad2: case Keys.D2: return true;}
        return false;
    }

    public static bool IsLeftKey(Keys key)
    {
        switch (key) {case Keys.Left: case Keys.NumPad4: case Keys.D4: return true;}
        return false;
    }

    public static bool IsRightKey(Keys key)
    {
        switch (key) {case Keys.Right: case Keys.NumPad6: case Keys.D6: return true;}
        return false;
    }

    public static bool IsPageUpKey(Keys key)
    {
        switch (key) {case Keys.Prior: case Keys.NumPad9: case Keys.D9: return true;}
        return false;
    }

    public static bool IsPageDownKey(Keys key)
    {
        switch (key) {case Keys.Next: case Keys.NumPad3: case Keys.D3: return true;}
        return false;
    }

    public static bool IsHomeKey(Keys key)
    {
        switch (key) {case Keys.Home: case Keys.NumPad7: case Keys.D7: return true;}
        return false;
    }

    public static bool IsEndKey(Keys key)
    {
        switch (key) {case Keys.End: case Keys.NumPad1: case Keys.D1: return true;}
        return false;
    }

    /// <summary>
    /// Confirm is Return, Space or 5, the centre of the keypad layout used by the navigation tests
    /// above.
    /// </summary>
    public static bool IsConfirmKey(Keys key)
    {
        switch (key) {case Keys.Return: case Keys.Space: case Keys.NumPad5: case Keys.D5: return true;}
        return false;
    }

    public static bool IsF2Key(Keys key)
    {
        if (key == Keys.F2) {return true;}
        return false;
    }

    public static bool IsF3Key(Keys key)
    {
        if (key == Keys.F3) {return true;}
        return false;
    }

    public static bool IsF4Key(Keys key)
    {
        if (key == Keys.F4) {return true;}
        return false;
    }

    public static bool IsF5Key(Keys key)
    {
        if (key == Keys.F5) {return true;}
        return false;
    }

    public static bool IsF6Key(Keys key)
    {
        if (key == Keys.F6) {return true;}
        return false;
    }

    public static bool IsF7Key(Keys key)
    {
        if (key == Keys.F7) {return true;}
        return false;
    }

    public static bool IsF8Key(Keys key)
    {
        if (key == Keys.F8) {return true;}
        return false;
    }

    public static bool IsF9Key(Keys key)
    {
        if (key == Keys.F9) {return true;}
        return false;
    }

    public static bool IsF11Key(Keys key)
    {
        if (key == Keys.F11) {return true;}
        return false;
    }

    /// <summary>
    /// The letter is upper-cased first, so either case matches. A null letter throws. Each line
    /// pairs a fixed string from StringDecoder.tg with one of Keys.A to Keys.Z. The result is true
    /// only when the letter and the key belong to the same pair.
    /// </summary>
    public static bool MatchesLetterKey(Keys key,string letter)
    {
        letter = letter.ToUpper();
        if (letter == StringDecoder.tg(1912893573) && key == Keys.A) {return true;}
        if (letter == StringDecoder.tg(1912893597) && key == Keys.B) {return true;}
        if (letter == StringDecoder.tg(1912893589) && key == Keys.C) {return true;}
        if (letter == StringDecoder.tg(1912893613) && key == Keys.D) {return true;}
        if (letter == StringDecoder.tg(1912893605) && key == Keys.E) {return true;}
        if (letter == StringDecoder.tg(1912893629) && key == Keys.F) {return true;}
        if (letter == StringDecoder.tg(1912893621) && key == Keys.G) {return true;}
        if (letter == StringDecoder.tg(1912893645) && key == Keys.H) {return true;}
        if (letter == StringDecoder.tg(1912893637) && key == Keys.I) {return true;}
        if (letter == StringDecoder.tg(1912893661) && key == Keys.J) {return true;}
        if (letter == StringDecoder.tg(1912893653) && key == Keys.K) {return true;}
        if (letter == StringDecoder.tg(1912893677) && key == Keys.L) {return true;}
        if (letter == StringDecoder.tg(1912893669) && key == Keys.M) {return true;}
        if (letter == StringDecoder.tg(1912893693) && key == Keys.N) {return true;}
        if (letter == StringDecoder.tg(1912893685) && key == Keys.O) {return true;}
        if (letter == StringDecoder.tg(1912893453) && key == Keys.P) {return true;}
        if (letter == StringDecoder.tg(1912893445) && key == Keys.Q) {return true;}
        if (letter == StringDecoder.tg(1912893469) && key == Keys.R) {return true;}
        if (letter == StringDecoder.tg(1912893461) && key == Keys.S) {return true;}
        if (letter == StringDecoder.tg(1912893485) && key == Keys.T) {return true;}
        if (letter == StringDecoder.tg(1912893477) && key == Keys.U) {return true;}
        if (letter == StringDecoder.tg(1912893501) && key == Keys.V) {return true;}
        if (letter == StringDecoder.tg(1912893493) && key == Keys.W) {return true;}
        if (letter == StringDecoder.tg(1912893517) && key == Keys.X) {return true;}
        if (letter == StringDecoder.tg(1912893509) && key == Keys.Y) {return true;}
        if (letter == StringDecoder.tg(1912893533) && key == Keys.Z) {return true;}
        return false;
    }

    /// <summary>
    /// GetDigitValue returns -1 for any key that is not a digit, so the early return prevents a
    /// negative digit argument from ever matching.
    /// </summary>
    public static bool MatchesDigitKey(int digit, Keys key)
    {
        int value = GetDigitValue(key);
        if (value < 0) {return false;}
        if (digit == value) {return true;}
        return false;
    }

    /// <summary>
    /// Both the keypad and top-row versions of a digit map to the same value. For example, NumPad7
    /// and D7 both give 7.
    /// </summary>
    public static int GetDigitValue(Keys key)
    {
        int result = -1;
        if (key == Keys.NumPad0 || key == Keys.D0) {return 0;}
        if (key == Keys.NumPad1 || key == Keys.D1) {return 1;}
        if (key == Keys.NumPad2 || key == Keys.D2) {return 2;}
        if (key == Keys.NumPad3 || key == Keys.D3) {return 3;}
        if (key == Keys.NumPad4 || key == Keys.D4) {return 4;}
        if (key == Keys.NumPad5 || key == Keys.D5) {return 5;}
        if (key == Keys.NumPad6 || key == Keys.D6) {return 6;}
        if (key == Keys.NumPad7 || key == Keys.D7) {return 7;}
        if (key == Keys.NumPad8 || key == Keys.D8) {return 8;}
        if (key == Keys.NumPad9 || key == Keys.D9) {return 9;}
        return result;
    }

    /// <summary>
    /// WorkingArea leaves out the taskbar and docked toolbars. Only the first entry of
    /// Screen.AllScreens is read.
    /// </summary>
    public static int ScreenWorkingWidth()
    {
        return Screen.AllScreens[0].WorkingArea.Width;
    }

    public static int ScreenWorkingHeight()
    {
        return Screen.AllScreens[0].WorkingArea.Height;
    }

    /// <summary>
    /// Writes CheckState rather than Checked, so a box in the Indeterminate state is forced to
    /// plain checked or unchecked.
    /// </summary>
    public static void SetChecked(CheckBox checkBox,bool value)
    {
        if (value)
        {
            checkBox.CheckState = CheckState.Checked;
        }
        else
        {
            checkBox.CheckState = CheckState.Unchecked;
        }
    }

    /// <summary>
    /// An Indeterminate box counts as not checked.
    /// </summary>
    public static bool IsChecked(CheckBox checkBox)
    {
        if (checkBox.CheckState == CheckState.Checked) {return true;}
        return false;
    }

    /// <summary>
    /// Mode 1 rounds up, mode 2 rounds half away from zero and mode 3 rounds down. Any other mode
    /// returns -1, which the caller cannot tell apart from a real result of -1. The float is
    /// widened to double before rounding.
    /// </summary>
    public static int RoundSingle(float value,int mode)
    {
        if (mode == 1) {return (int)CeilToDecimals(value,0);}
        if (mode == 2) {return (int)RoundToDecimals(value,0);}
        if (mode == 3) {return (int)FloorToDecimals(value,0);}
        return -1;
    }

    /// <summary>
    /// Unlike RoundSingle, an unknown mode falls back to the cast, which truncates toward zero. For
    /// example, -2.7 gives -2.
    /// </summary>
    public static long RoundDouble(double value,int mode)
    {
        if (mode == 1) {return (long)CeilToDecimals(value,0);}
        if (mode == 2) {return (long)RoundToDecimals(value,0);}
        if (mode == 3) {return (long)FloorToDecimals(value,0);}
        return (long)value;
    }

    /// <summary>
    /// Scales by 10 to the power of digits, floors, then scales back. For example, 2.567 with 1
    /// digit: 25.67 floors to 25, giving 2.5.
    /// </summary>
    public static double FloorToDecimals(double value,int digits)
    {
        double factor = Math.Pow(10, digits);
        return Math.Floor(value * factor) / factor;
    }

    public static double CeilToDecimals(double value,int digits)
    {
        double factor = Math.Pow(10,digits);
        return Math.Ceiling(value * factor) / factor;
    }

    /// <summary>
    /// Adding or subtracting 0.5 before floor or ceiling rounds halves away from zero. For example,
    /// 2.5 becomes 3 and -2.5 becomes Ceiling(-3.0), which is -3. Zero takes the else branch, and
    /// Ceiling(-0.5) is zero.
    /// </summary>
    public static double RoundToDecimals(double value,int digits)
    {
        double factor = Math.Pow(10,digits);
        if (value > 0)
        {
            return Math.Floor(value * factor + 0.5) / factor;
        }
        else
        {
            return Math.Ceiling(value * factor - 0.5) / factor;
        }
    }

    /// <summary>
    /// Each Parse*Safe method returns the type's default (false or 0) for null, empty or unparsable
    /// text, and swallows every exception. Before parsing, each one removes every occurrence of one
    /// fixed string. The float and long versions behave the same way.
    /// </summary>
    public static bool ParseBoolSafe(string text)
    {
        try
        {
            if (SafeLength(text) == 0) {return false;}
            text = text.Replace(StringDecoder.tg(1912892313),string.Empty);
            return bool.Parse(text);
        }
        catch {}
        return false;
    }

    public static int ParseIntSafe(string text)
    {
        try
        {
            if (SafeLength(text) == 0) {return 0;}
            text = text.Replace(StringDecoder.tg(1912892313),string.Empty);
            return int.Parse(text);
        }
        catch {}
        return 0;
    }

    public static float ParseFloatSafe(string text)
    {
        try
        {
            if (SafeLength(text) == 0) {return 0;}
            text = text.Replace(StringDecoder.tg(1912892313),string.Empty);
            return float.Parse(text);
        }
        catch {}
        return 0;
    }

    public static long ParseLongSafe(string text)
    {
        try
        {
            if (SafeLength(text) == 0) {return 0;}
            text = text.Replace(StringDecoder.tg(1912892313),string.Empty);
            return long.Parse(text);
        }
        catch {}
        return 0;
    }

    /// <summary>
    /// Returns the fixed fallback DateTime built in the code for empty text or text DateTime.Parse
    /// rejects. Parsing follows the current culture.
    /// </summary>
    public static DateTime ParseDateSafe(string text)
    {
        try
        {
            if (SafeLength(text) == 0) {return new DateTime(1990,1,1);}
            return DateTime.Parse(text);
        }
        catch {}
        return new DateTime(1990,1,1);
    }

    /// <summary>
    /// Only the characters are checked. A digit string too large for int still makes int.Parse
    /// throw, and nothing here catches it.
    /// </summary>
    public static int ParseIntIfDigits(string text)
    {
        if (SafeLength(text) == 0) {return 0;}
        if (!IsDigitString(text)) {return 0;}
        return int.Parse(text);
    }

    /// <summary>
    /// Calls ToString directly, so a null value throws NullReferenceException before any check
    /// runs.
    /// </summary>
    public static int ParseIntObject(object value)
    {
        return ParseIntIfDigits(value.ToString());
    }

    public static long ParseLongIfDigits(string text)
    {
        if (SafeLength(text) == 0) {return 0;}
        if (!IsDigitString(text)) {return 0;}
        return long.Parse(text);
    }

    public static long ParseLongObject(object value)
    {
        return ParseLongIfDigits(value.ToString());
    }

    /// <summary>
    /// Not wrapped in try, so malformed text throws from float.Parse. ParseFloatObject adds a null
    /// check that ParseDoubleObject lacks.
    /// </summary>
    public static float ParseFloatText(string text)
    {
        if (SafeLength(text) == 0) {return 0;}
        return float.Parse(text);
    }

    public static float ParseFloatObject(object value)
    {
        if (value == null) {return 0;}
        return ParseFloatText(value.ToString());
    }

    public static double ParseDoubleText(string text)
    {
        if (SafeLength(text) == 0) {return 0;}
        return double.Parse(text);
    }

    public static double ParseDoubleObject(object value)
    {
        return ParseDoubleText(value.ToString());
    }

    /// <summary>
    /// Returns a byte count when the whole text is shorter than maxBytes. Otherwise it returns the
    /// number of leading characters that fit. The loop finds the first prefix that goes over the
    /// limit. For example, if each character of "abcd" encodes to one byte and maxBytes is 2, the
    /// prefix "abc" is 3 bytes at index 2, so 2 is returned.
    /// </summary>
    public static int GetByteLimitIndex(string text,int maxBytes)
    {
        Encoding encoding = Encoding.GetEncoding(StringDecoder.tg(1912893525));
        int byteCount = encoding.GetByteCount(text);
        if (byteCount < maxBytes) {return byteCount;}

        for (int index = 0; index < text.Length; index++)
        {
            string part = text.Substring(0,index + 1);
            if (encoding.GetByteCount(part) > maxBytes)
            {
                return index;
            }
        }
        // Reached when the text is exactly maxBytes long, because no prefix then goes over the
        // limit.
        return byteCount;
    }

    /// <summary>
    /// Skips the first skipBytes bytes of text and fits what follows to length bytes. If head ends
    /// with the filler string that PadOrTruncateToBytes appends, the slice starts one position
    /// earlier. That keeps the character the filler took the place of, which a multi-byte character
    /// causes when it does not fit.
    /// </summary>
    public static string GetTextRemainder(string text,int length,int skipBytes)
    {
        string head = PadOrTruncateToBytes(text,skipBytes);
        string rest = string.Empty;
        if (text.Length > head.Length)
        {
            if (head.Substring(head.Length - 1) == StringDecoder.tg(1912883195)) {rest = text.Substring(head.Length - 1);}
            else
            {rest = text.Substring(head.Length);}
        }
        return PadOrTruncateToBytes(rest,length);
    }

    /// <summary>
    /// Gives back text whose encoded size is byteLength. Short text gets one filler string per
    /// missing byte. For example, text of 3 bytes with byteLength 5 gets the filler twice. Long
    /// text is cut at the last whole character that fits.
    /// </summary>
    public static string PadOrTruncateToBytes(string text,int byteLength)
    {
        Encoding encoding = Encoding.GetEncoding(StringDecoder.tg(1912893525));
        int cutIndex = GetByteLimitIndex(text,byteLength);
        if (text.Length <= cutIndex)
        {
            string padded = text;
            int byteCount = encoding.GetByteCount(text);
            for (int i = byteCount; i < byteLength; i++)
            {
                padded = padded + StringDecoder.tg(1912883195);
            }
            return padded;
        }
        else
        {
            string truncated = text.Substring(0,cutIndex);
            int byteCount = encoding.GetByteCount(truncated);
            // When a multi-byte character would have crossed the limit, the cut leaves a gap. One
            // filler string is appended to fill it.
            if (byteLength > byteCount)
            {
                truncated = truncated + StringDecoder.tg(1912883195);
            }
            return truncated;
        }
    }

    public static string BuildLikeCondition(string column,string terms)
    {
        return BuildLikeConditionMode(column, terms, 0);
    }

    public static string StripLineMarkers(string text)
    {
        text = text.Replace(StringDecoder.tg(1912893541), string.Empty);
        text = text.Replace(StringDecoder.tg(1912893565), string.Empty);
        return text;
    }

    /// <summary>
    /// Splits terms on ASCII spaces only, so two spaces in a row produce an empty term that still
    /// adds a clause. Each term passes through StripLineMarkers, and its single quotes are doubled
    /// so it cannot end the quoted literal it is placed in. The clauses are joined with one fixed
    /// separator and wrapped. Mode 1 and mode 2 then each put a different fixed prefix in front.
    /// Null or empty terms give an empty string.
    /// </summary>
    public static string BuildLikeConditionMode(string column,string terms,int mode)
    {
        string condition = string.Empty;
        string term = terms;
        if (SafeLength(terms) == 0) {return string.Empty;}

        foreach (string part in terms.Split(new char[]{' '}))
        {
            term = part;
            if (condition != string.Empty)
            {
                condition = condition + StringDecoder.tg(1912893557);
            }
            condition = condition + StringDecoder.tg(1912897417) + column + StringDecoder.tg(1912897438) + StripLineMarkers(term).Replace("'", "''") + StringDecoder.tg(1912897425);
        }

        condition = StringDecoder.tg(1912897417) + condition + StringDecoder.tg(1912897444);
        if (mode == 1)
        {
            condition = StringDecoder.tg(1912893557) + condition;
        }
        if (mode == 2)
        {
            condition = StringDecoder.tg(1912897469) + condition;
        }
        return condition;
    }

    /// <summary>
    /// Empty terms match everything. Mode 0 needs target to equal terms exactly. Mode 1 needs every
    /// word to appear with matching case. Mode 2 accepts a word if it appears as typed, in lower
    /// case or in upper case. Any other mode returns true.
    /// </summary>
    public bool MatchesSearchTerms(string terms, string target, int mode)
    {
        string keyword;
        string searchText = terms;
        if (SafeLength(searchText) == 0) {return true;}

        if (mode == 0 && target != searchText)
        {
            return false;
        }
        // Turns the full-width space into an ASCII space so that both kinds of space separate
        // words.
        searchText = searchText.Replace('　', ' ');
        string[] words = searchText.Split(new char[]{' '});
        for (int i = 0; i < words.GetLength(0); i++)
        {
            bool found = false;
            keyword = words[i];
            if (mode == 1 && target.IndexOf(keyword) < 0)
            {
                return false;
            }
            if (mode == 2)
            {
                if (target.IndexOf(keyword) > -1)
                {
                    found = true;
                }
                keyword = keyword.ToLower();
                if (target.IndexOf(keyword) > -1)
                {
                    found = true;
                }
                // Upper-cases the lower-cased keyword, which gives the same result as upper-casing
                // the original.
                keyword = keyword.ToUpper();
                if (target.IndexOf(keyword) > -1)
                {
                    found = true;
                }
                if (!found)
                {
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Removes one leading fixed string before the check, and tests each remaining character with
    /// Char.IsDigit, which also accepts non-ASCII Unicode digits. If nothing remains after the
    /// removal, the loop runs zero times and the result is true.
    /// </summary>
    public static bool IsDigitString(string text)
    {
        if (SafeLength(text) == 0) {return false;}

        if (text.Substring(0,1) == StringDecoder.tg(1912881167)) {text = text.Substring(1);}

        for (int i = 0; i < text.Length; i++)
        {
            if (!Char.IsDigit(char.Parse(text.Substring(i,1))))
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Mode 0 removes a set of fixed strings, including the filler string used by
    /// PadOrTruncateToBytes. Any other mode keeps most characters, but replaces the ones Windows
    /// forbids in file names (| \ / : * ? ") with full-width lookalikes. Both paths then remove the
    /// strings in RemoveExtraMarks.
    /// </summary>
    public static string SanitizeFileName(string text,int mode)
    {
        string result = text;

        if (mode == 0)
        {
            result = result.Replace(StringDecoder.tg(1912883195), string.Empty);

            result = result.Replace(StringDecoder.tg(1912881204), string.Empty);
            result = result.Replace(StringDecoder.tg(1912881212), string.Empty);
            result = result.Replace(StringDecoder.tg(1912897456), string.Empty);
            result = result.Replace(StringDecoder.tg(1912883187), string.Empty);
            result = result.Replace(StringDecoder.tg(1912897480), string.Empty);
            result = result.Replace(StringDecoder.tg(1912897472), string.Empty);
            result = result.Replace(StringDecoder.tg(1912897496), string.Empty);
            result = result.Replace(StringDecoder.tg(1912897488), string.Empty);
            result = result.Replace(StringDecoder.tg(1912893565), string.Empty);
            result = result.Replace(StringDecoder.tg(1912897512), string.Empty);
            result = result.Replace(StringDecoder.tg(1912897504), string.Empty);
            result = result.Replace(StringDecoder.tg(1912897528), string.Empty);
            result = result.Replace(StringDecoder.tg(1912897520), string.Empty);
            result = result.Replace(StringDecoder.tg(1912897288), string.Empty);
            result = result.Replace(StringDecoder.tg(1912897280), string.Empty);
        }
        else
        {
            result = result.Replace(StringDecoder.tg(1912881204), string.Empty);
            result = result.Replace(StringDecoder.tg(1912881212), string.Empty);
            result = result.Replace('|', '｜');
            result = result.Replace('\\', '￥');
            result = result.Replace('/', '／');
            result = result.Replace(':', '：');
            result = result.Replace('*', '＊');
            result = result.Replace('?', '？');
            result = result.Replace('"', '”');

            result = result.Replace(StringDecoder.tg(1912897512), string.Empty);
            result = result.Replace(StringDecoder.tg(1912897504), string.Empty);
            result = result.Replace(StringDecoder.tg(1912897528), string.Empty);
            result = result.Replace(StringDecoder.tg(1912897520), string.Empty);
            result = result.Replace(StringDecoder.tg(1912897288), string.Empty);
            result = result.Replace(StringDecoder.tg(1912897280), string.Empty);
        }

        result = RemoveExtraMarks(result);

        return result;
    }

    private static string RemoveExtraMarks(string text)
    {
        return text.Replace(StringDecoder.tg(1912897512), string.Empty).Replace(StringDecoder.tg(1912897504), string.Empty).Replace(StringDecoder.tg(1912891563), string.Empty);
    }

    public static string[] ExtractTrimmedMatches(string text)
    {
        return ExtractMatches(text, -1);
    }

    /// <summary>
    /// Collects each match of the fixed pattern, in order and trimmed. The result is an empty
    /// array, never null, when nothing matches.
    /// </summary>
    public static string[] ExtractMatches(string text, int limit)
    {
        string[] result = new string[0];
        ArrayList list = new ArrayList();
        Regex regex = new Regex(StringDecoder.tg(1912897304));
        for (Match match = regex.Match(text); match.Success; match = match.NextMatch())
        {
            string value = match.Value.Trim();
            list.Add(value);
        }
        if (list.Count == 0) {return result;}
        result = new string[list.Count];
        for (int i = 0; i < list.Count; i++)
        {
            result[i] = (string)list[i];
        }
        return result;
    }

    /// <summary>
    /// If the fixed string appears after the first position, every comma-separated part must match
    /// the pattern. Otherwise the whole text must. An occurrence at index 0 falls to the whole-text
    /// check, because IndexOf must be greater than zero. Regex.Match succeeds on a match anywhere
    /// in the string unless the pattern is anchored.
    /// </summary>
    public static bool IsValidNumberList(string text)
    {
        string[] parts = text.Split(new char[]{','});
        if (text.IndexOf(StringDecoder.tg(1912892313)) > 0)
        {
            for (int i = 0; i < parts.Length; i++)
            {
                Regex partRegex = new Regex(StringDecoder.tg(1912897348));
                if (!partRegex.Match(parts[i]).Success)
                {
                    return false;
                }
            }
        }
        else
        {
            Regex regex = new Regex(StringDecoder.tg(1912897348));
            if (!regex.Match(text).Success)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Sets result to the text after the first occurrence of marker. When marker is absent, result
    /// keeps whatever the caller passed in. An empty marker is found at index 0, so the whole text
    /// is returned.
    /// </summary>
    public static void GetTextAfter(string marker,string text,ref string result)
    {
        int index = -1;
        index = text.IndexOf(marker);
        if (index >= 0)
        {
            result = text.Substring(index + marker.Length);
        }
    }

    public static string NullToEmpty(string text)
    {
        if (text == null) {text = string.Empty;}
        return text;
    }

    public static int SafeLength(string text)
    {
        if (text == null) {return 0;}
        return text.Length;
    }

    /// <summary>
    /// Deletes recursively and swallows every failure. A missing path is ignored, and a delete that
    /// fails partway can leave part of the tree behind.
    /// </summary>
    public static void DeleteDirectorySafe(string path)
    {
        try
        {
            System.IO.Directory.Delete(path,true);
        }
        catch {}
    }

    public static void DeleteFileSafe(string path)
    {
        try
        {
            System.IO.File.Delete(path);
        }
        catch {}
    }

    /// <summary>
    /// Takes the text after the last backslash, or after the last colon if there is no backslash.
    /// For example, C:\dir\a.txt and C:a.txt both give a.txt. A path with neither is returned
    /// unchanged.
    /// </summary>
    public static string GetFileNameFromPath(string path)
    {
        if (SafeLength(path) == 0) {return string.Empty;}

        int index = path.LastIndexOf('\\');
        if (index < 0)
        {
            index = path.LastIndexOf(':');
            if (index < 0) {return path;}
            return path.Substring(index + 1);
        }
        return path.Substring(index + 1);
    }

    /// <summary>
    /// A path without a backslash is returned as is. A trailing backslash is dropped, so C:\dir\
    /// gives C:\dir.
    /// </summary>
    public static string GetDirectoryFromPath(string path)
    {
        if (SafeLength(path) == 0) {return string.Empty;}

        int index = path.LastIndexOf('\\');
        if (index < 0) {return path;}
        return path.Substring(0,index);
    }

    public static bool HasSubdirectories(string path)
    {
        if (SafeLength(path) == 0) {return false;}

        // Directory.GetDirectories throws for a path that does not exist. That exception reaches
        // the caller.
        if (System.IO.Directory.GetDirectories(path).Length == 0) {return false;}

        return true;
    }

    /// <summary>
    /// Patterns are separated by '|' and trimmed, and their results are appended in order. A file
    /// matched by two patterns appears twice. An empty pattern, such as one left by a trailing '|',
    /// discards everything collected so far and returns the files found with the fixed fallback
    /// pattern.
    /// </summary>
    public static string[] GetFilesByPatterns(string directory, string patterns)
    {
        string[] result = new string[0];
        string[] patternList = patterns.Split(new char[]{'|'});
        if (patternList.Length != 0)
        {
            System.Collections.ArrayList files = new System.Collections.ArrayList();
            foreach (string pattern in patternList)
            {
                if (pattern == string.Empty)
                {
                    return System.IO.Directory.GetFiles(directory, StringDecoder.tg(1912897496));
                }
                else
                {
                    string[] matched = System.IO.Directory.GetFiles(directory, pattern.Trim());
                    files.AddRange((System.Collections.ICollection)matched);
                }
            }
            result = (string[])files.ToArray(typeof(string));
        }
        else
        {
            result = System.IO.Directory.GetFiles(directory, StringDecoder.tg(1912897496));
        }
        return result;
    }

    /// <summary>
    /// An out-of-range index throws inside the try and is ignored, leaving the selection as it was.
    /// The fallback to item 0 sits outside the try, so any exception it raises reaches the caller.
    /// </summary>
    public static void SelectComboIndex(ComboBox comboBox,int index)
    {
        try
        {
            comboBox.SelectedIndex = index;
        }
        catch {}
        if (comboBox.SelectedIndex < 0) {comboBox.SelectedIndex = 0;}
    }

    /// <summary>
    /// Selects the first item whose ToString equals text exactly, comparing with case. If none
    /// matches, the existing selection stays, unless nothing was selected, in which case item 0 is
    /// chosen.
    /// </summary>
    public static void SelectComboItem(ComboBox comboBox,string text)
    {
        try
        {
            for (int i = 0; i < comboBox.Items.Count; i++)
            {
                if (comboBox.Items[i].ToString() == text)
                {
                    comboBox.SelectedIndex = i;
                    return;
                }
            }
        }
        catch {}
        if (comboBox.SelectedIndex < 0) {comboBox.SelectedIndex = 0;}
    }

    /// <summary>
    /// A byte from 0 to 255, times 3 divided by 256, gives 0 to 2, so the result lies between
    /// center-3 and center-1. For example, byte 200 gives 600/256 = 2.34, truncated to 2, so
    /// center-1.
    /// </summary>
    public static int RandomJitter(int center)
    {
        byte[] bytes = new byte[1];
        new System.Security.Cryptography.RNGCryptoServiceProvider().GetBytes(bytes);
        int value = bytes[0];
        return center - 3 + (int)(value * 3.0 / 256.0);
    }

    /// <summary>
    /// Scales a random byte into the range 0 to max-1 for a positive max. For example, max 10 with
    /// byte 255 gives 2550/256 = 9.96, truncated to 9.
    /// </summary>
    public static int RandomBelow(int max)
    {
        byte[] bytes = new byte[1];
        new System.Security.Cryptography.RNGCryptoServiceProvider().GetBytes(bytes);
        int value = bytes[0];
        return (int)(value * max / 256.0);
    }

    public static float Distance(float x1,float y1,float x2,float y2)
    {
        return (float)Math.Sqrt((x1 - x2) * (x1 - x2) + (y1 - y2) * (y1 - y2));
    }

    /// <summary>
    /// Writes four bytes per int, in the machine byte order that BitConverter uses. BytesToInts
    /// reverses this on the same byte order.
    /// </summary>
    public static byte[] IntsToBytes(int[] values)
    {
        byte[] result = new byte[values.Length * 4];
        for (int i = 0; i < values.Length; i++)
        {
            byte[] bytes = BitConverter.GetBytes(values[i]);
            for (int j = 0; j < 4; j++)
            {
                result[i * 4 + j] = bytes[j];
            }
        }
        return result;
    }

    /// <summary>
    /// Expects a length that is a multiple of four. Each group of four bytes becomes one int at
    /// index i/4.
    /// </summary>
    public static int[] BytesToInts(byte[] bytes)
    {
        int[] result = new int[bytes.Length/4];
        for (int i = 0; i < bytes.Length; i+=4)
        {
            byte[] chunk = new byte[4];
            for (int j = 0; j < 4; j++)
            {
                chunk[j] = bytes[i + j];
            }
            result[i/4] = BitConverter.ToInt32(chunk,0);
        }
        return result;
    }
}
