/*
 * Checks an activation key by reversing a fixed chain of character steps and then testing the
 * result. DecodeCode uppercases the key and runs ReverseSwap, SwapPairs, VerifyChecksum, ApplyKey
 * with cipherKey, ApplyKey with ConfigValues.FirstLabel, and SwapPairs again. It stops with an
 * empty string as soon as a stage yields one, and keeps a full result in decodedValue.
 * HasValidPrefix and ExtractNumericCode read decodedValue, so DecodeCode must run before them.
 * ActivateWithKey tries the session's stored key first and shows KeyDialog only if that fails. A
 * key typed into the dialog is saved back to AppState.Session.SerialKey only when it activates.
 */
using System;

internal sealed class ActivationService
{
    // Fields
    public bool IsActivated;
    public int RetryCount;
    /// <summary>
    /// Holds the output of the last full DecodeCode. It is cleared at the start of each call, so a
    /// failed or throwing decode leaves it empty and HasValidPrefix returns false.
    /// </summary>
    private string decodedValue;
    public int DefaultLevel = 1;
    /// <summary>
    /// Serves two roles. ApplyKey indexes it from 0 to 25 as its output table, and
    /// ExtractNumericCode maps its first ten characters to the digits 0 to 9, so it must hold at
    /// least 26 characters.
    /// </summary>
    private string alphabet = StringDecoder.tg(1912897220);
    /// <summary>
    /// The first of the two keys that DecodeCode passes to ApplyKey.
    /// </summary>
    private string cipherKey = StringDecoder.tg(1912897253);
    private string enteredKey = string.Empty;
    public string DecodedCode = string.Empty;

    public ActivationService() { }

    /// <summary>
    /// Blocks on the modal KeyDialog and copies its Code into enteredKey. It returns true however
    /// the dialog was closed.
    /// </summary>
    public bool PromptForKey()
    {
        KeyDialog dialog = new KeyDialog();
        dialog.ShowDialog();
        enteredKey = dialog.Code;
        return true;
    }
    /// <summary>
    /// Data must not be null, because ToUpper runs before the try block. An exception in any stage
    /// is swallowed: the method then returns whatever str held at that point, and decodedValue
    /// stays empty.
    /// </summary>
    public string DecodeCode(string Data)
    {
        string str = string.Empty;
        decodedValue = string.Empty;
        // Uppercasing is needed because ApplyKey and CheckChar compute each character's offset
        // from 'A'.
        str = Data.ToUpper();
        try
        {
            // An empty key leaves this stage empty and exits here.
            str = ReverseSwap(str);
            if (str == string.Empty)
            {
                return string.Empty;
            }
            str = SwapPairs(str);
            if (str == string.Empty)
            {
                return string.Empty;
            }
            // Strips the check characters. From here on the string is shorter than the input.
            str = VerifyChecksum(str);
            if (str == string.Empty)
            {
                return string.Empty;
            }
            str = ApplyKey(this.cipherKey, str);
            if (str == string.Empty)
            {
                return string.Empty;
            }
            // The second key is applied to the output of the first, so the order of these two
            // calls matters.
            str = ApplyKey(ConfigValues.FirstLabel, str);
            if (str == string.Empty)
            {
                return string.Empty;
            }
            str = SwapPairs(str);
            if (str == string.Empty)
            {
                return string.Empty;
            }
            // decodedValue is only set once every stage has produced a non-empty string.
            decodedValue = str;
        }
        catch
        {
        }
        return str;
    }
    /// <summary>
    /// The last character must equal CheckChar of everything before it. The remaining body is then
    /// read in blocks of six, where each sixth character must equal CheckChar of the five before it
    /// and is dropped. Example: "ABCDEFGHIJKL" plus a valid final check character requires F ==
    /// CheckChar("ABCDE") and L == CheckChar("GHIJK"), and returns "ABCDEGHIJK". A trailing block
    /// shorter than six characters is kept without a check.
    /// </summary>
    private string VerifyChecksum(string Data)
    {
        int num;
        int num2 = 0;
        string str = string.Empty;
        string str4 = Data;
        str = string.Empty;
        if (str4.Substring(str4.Length - 1, 1) != CheckChar(str4.Substring(0, str4.Length - 1)))
        {
            return string.Empty;
        }
        str4 = str4.Substring(0, str4.Length - 1);
        for (num = 0; num < str4.Length; num++)
        {
            num2++;
            if ((num2 % 6) == 0 && num > 0)
            {
                // num2 equals num + 1, so the block under test is the five characters at num-5
                // through num-1.
                if (str4.Substring(num, 1) != CheckChar(str4.Substring(num2 - 6, 5)))
                {
                    return string.Empty;
                }
                continue;
            }
            str = str + str4[num].ToString();
        }
        return str;
    }
    /// <summary>
    /// True only when the text starting at offset 3 of the decoded value equals ConfigValues.SecondLabel.
    /// The first three characters are not checked.
    /// </summary>
    public bool HasValidPrefix()
    {
        // This length guard keeps the Substring below from throwing on a short decode.
        if (decodedValue.Length < (3 + ConfigValues.SecondLabel.Length))
        {
            return false;
        }
        if (decodedValue.Substring(3, ConfigValues.SecondLabel.Length) == ConfigValues.SecondLabel)
        {
            return true;
        }
        return false;
    }
    public string ExtractNumericCode()
    {
        int num;
        // Takes everything after the three unchecked characters and the label. Call it only after
        // HasValidPrefix returned true, otherwise Substring can throw.
        string str = decodedValue.Substring(3 + ConfigValues.SecondLabel.Length);
        for (num = 0; num < 10; num++)
        {
            // Replaces alphabet[0] with "0" through alphabet[9] with "9". Characters beyond the
            // first ten of alphabet pass through unchanged.
            str = str.Replace(this.alphabet.Substring(num, 1), num.ToString());
        }
        return str;
    }
    /// <summary>
    /// Sums each character's offset from 'A' and picks one of the returned strings by the sum mod
    /// 10. Example: "ABC" gives 0+1+2 = 3, so case 3. Characters below 'A' add negative offsets. A
    /// negative sum gives a negative remainder, which matches no case, so the method returns empty.
    /// </summary>
    private string CheckChar(string Data)
    {
        int num2 = 0;
        int num3 = 0;
        Data = Data.ToUpper();
        for (int i = Data.Length - 1; i > -1; i--)
        {
            num3 = Data[i] - 'A';
            num2 += num3;
        }
        switch ((num2 % 10))
        {
            case 0:
                return StringDecoder.tg(1912893573);
            case 1:
                return StringDecoder.tg(1912893597);
            case 2:
                return StringDecoder.tg(1912893589);
            case 3:
                return StringDecoder.tg(1912893613);
            case 4:
                return StringDecoder.tg(1912893605);
            case 5:
                return StringDecoder.tg(1912893629);
            case 6:
                return StringDecoder.tg(1912893621);
            case 7:
                return StringDecoder.tg(1912893645);
            case 8:
                return StringDecoder.tg(1912893637);
            case 9:
                return StringDecoder.tg(1912893661);
            case 10:
                return StringDecoder.tg(1912893653);
        }
        return string.Empty;
    }
    /// <summary>
    /// Swaps each adjacent pair (0,1), (2,3) and so on. Example: "ABCDE" becomes "BADCE", and with
    /// an odd length the last character stays in place.
    /// </summary>
    private string SwapPairs(string Data)
    {
        for (int i = 0; i < Data.Length; i++)
        {
            if ((i % 2) != 0)
            {
                string str2 = Data.Substring(i - 1, 1);
                string str3 = Data.Substring(i, 1);
                Data = ReplaceAt(Data, str3, i - 1);
                Data = ReplaceAt(Data, str2, i);
            }
        }
        return Data;
    }
    /// <summary>
    /// Swaps each even index num below Length/2 - 1 with its mirror at Length-1-num. Example:
    /// "ABCDEFGHIJ" has a limit of 4, so only 0↔9 and 2↔7 swap, giving "JBHDEFGCIA". Strings of
    /// three or fewer characters come back unchanged.
    /// </summary>
    private string ReverseSwap(string Data)
    {
        int num;
        int length = Data.Length;
        for (num = 0; num < ((Data.Length / 2) - 1); num++)
        {
            if ((num % 2) != 1)
            {
                string str2 = Data.Substring((length - num) - 1, 1);
                string str3 = Data.Substring(num, 1);
                Data = ReplaceAt(Data, str3, (length - num) - 1);
                Data = ReplaceAt(Data, str2, num);
            }
        }
        return Data;
    }
    /// <summary>
    /// Adds each Data character's offset to the offset of the key character at the same position,
    /// cycling through the key (File). It wraps once at 26 and maps the result through alphabet.
    /// Example: key "B" (1) on 'Z' (25) gives 26, which wraps to 0, so alphabet[0]. Indices stay in
    /// 0 to 25 only when both characters are A to Z. An empty key makes File[0] throw.
    /// </summary>
    private string ApplyKey(string File, string Data)
    {
        int num;
        int num2;
        int num3;
        string str = string.Empty;
        num2 = 0;
        for (num3 = 0; num3 < Data.Length; num3++)
        {
            if (num2 >= File.Length)
            {
                num2 = 0;
            }
            int num4 = File[num2] - 'A';
            num = Data[num3] - 'A';
            num += num4;
            if (num >= 0x1a)
            {
                num -= 0x1a;
            }
            str = str + this.alphabet[num].ToString();
            num2++;
        }
        return str;
    }
    /// <summary>
    /// Returns File with the one character at Offset replaced by Data. Example: ReplaceAt("ABC",
    /// "X", 2) gives "AB" + "X" = "ABX", and the tail is skipped because Offset+1 is not below the
    /// length.
    /// </summary>
    private string ReplaceAt(string File, string Data, int Offset)
    {
        string str = File.Substring(0, Offset);
        str = str + Data;
        if ((Offset + 1) < File.Length)
        {
            str = str + File.Substring(Offset + 1);
        }
        return str;
    }
    /// <summary>
    /// On failure IsActivated and DecodedCode are left as they were, so an earlier success is not
    /// undone.
    /// </summary>
    private bool TryActivate(string File)
    {
        DecodeCode(File);
        if (HasValidPrefix())
        {
            DecodedCode = ExtractNumericCode();
            IsActivated = true;
            return true;
        }
        return false;
    }

    // Public Methods
    public bool IsLicensed()
    {
        return IsActivated;
    }
    public bool ActivateWithStoredKey()
    {
        // ActivateWithKey reads AppState.Session.SerialKey itself, so the stored key is tried
        // either way.
        return ActivateWithKey(AppState.Session.SerialKey);
    }
    public bool ActivateWithKey(string PushKey)
    {
        string text1 = AppState.Session.SerialKey;
        if ((text1 != string.Empty) && TryActivate(text1))
        {
            return true;
        }
        if (!PromptForKey())
        {
            return false;
        }
        text1 = enteredKey;
        if ((text1 != string.Empty) && TryActivate(text1))
        {
            // The typed key is stored only after it passes TryActivate, so a bad entry never
            // replaces the saved key.
            AppState.Session.SerialKey = text1;
            return true;
        }
        return false;
    }
    /// <summary>
    /// Does the same first step as ActivateWithKey but never shows the dialog.
    /// </summary>
    public bool TryStoredKey()
    {
        string Data = AppState.Session.SerialKey;
        if ((Data != string.Empty) && TryActivate(Data))
        {
            return true;
        }
        return false;
    }
}
