using System;
using System.Collections.Generic;
using System.Text;
using System.IO;

class DataFileReader
{
    public DataFileReader()
	{
	}
	/// <summary>
	/// Returns false when the file cannot be read. The list is cleared first, so a failed read can
	/// leave it empty or partly filled.
	/// </summary>
	public bool TryLoad(string filename, ref List<PlayerStats> csv)
	{
		string line = string.Empty;
		bool commentFlag = false;
        // とりあえずクリア
        csv.Clear();
        // ファイルを読み込む
		try {
			using (StreamReader sr = new StreamReader(
				// 読み込むファイル名
			    filename,
				System.Text.Encoding.GetEncoding("shift_jis")))
			{
				while ((line = sr.ReadLine()) != null)
				{
					// ブロックコメントのチェック
					if (line.IndexOf("/*") == 0) {
						commentFlag = true;
						continue;
					} else
					if (commentFlag) {
						if (line.IndexOf("*/") == 0) {
							commentFlag = false;
						}
						continue;
					}
					// //で始まる場合はスキップ、コメント
					if (line.IndexOf("//") == 0 ||
						// 長さが0の場合はスキップ
						line.Length == 0) continue;
					
					// 各行の解析→List追加
					csv.Add(this.ParseLine(line));
				}
			}
		}
		catch
		{
			return false;
		}
		return true;
	}
	/// <summary>
	/// The last field is the label, and up to four numbers come before it; missing numbers stay -1.
	/// Example: "1,2,Hi" gives FirstKey 1, SecondKey 2, Label "Hi". Fields after the fifth are ignored.
	/// </summary>
	private PlayerStats ParseLine(string sIn)
	{
		int i;
		PlayerStats csv = new PlayerStats();
		csv.FirstKey = -1;
		csv.SecondKey = -1;
		csv.ThirdKey = -1;
		csv.FourthKey = -1;
		string[] sOut = sIn.Split(',');
		for (i = 0; i < 4; i++)
		{
			if (i >= sOut.Length - 1) break;
			if (i == 0)
				csv.FirstKey = Converter.ParseIntSafe(sOut[0]);
			if (i == 1)
				csv.SecondKey = Converter.ParseIntSafe(sOut[1]);
			if (i == 2)
				csv.ThirdKey = Converter.ParseIntSafe(sOut[2]);
			if (i == 3)
				csv.FourthKey = Converter.ParseIntSafe(sOut[3]);
		}
		csv.Label = sOut[i];
		return csv;
	}
	public  int PickRandomValue(List<PlayerStats> csv, int aIndex)
	{
		return this.PickRandomMatch(csv, aIndex, -1, -1);
	}
	public int PickRandomMatch(List<PlayerStats> csv, int aIndex, int bIndex, int cIndex)
	{
		int i;
		List<int> conutIndexs = new List<int>();
		for (i = 0; i < csv.Count; i++)
		{
			PlayerStats csvs = csv[i];
			if (csvs.FirstKey == aIndex && csvs.SecondKey == bIndex && csvs.ThirdKey == cIndex)
				conutIndexs.Add(csvs.FourthKey);
		}

		// No matching row returns 1.
		if (conutIndexs.Count < 1) return 1;
		int outRand = Converter.RandomBelow(conutIndexs.Count);

		return conutIndexs[outRand];
	}
	public  string FindText(List<PlayerStats> csv, int aIndex)
	{
		return this.FindExactText(csv, aIndex, -1, -1, -1);
	}
	public string FindTextMatch(List<PlayerStats> csv, int aIndex, int bIndex)
	{
		return this.FindExactText(csv, aIndex, bIndex, -1, -1);
	}
	/// <summary>
	/// Returns the label of the first row where all four numbers match. Passing -1 matches rows
	/// where that column was missing.
	/// </summary>
	public string FindExactText(List<PlayerStats> csv, int aIndex, int bIndex, int cIndex, int dIndex)
	{
		int i;

		for (i = 0; i < csv.Count; i++)
		{
			PlayerStats csvs = csv[i];
            // 見つかり次第コメントを返却
            if (csvs.FirstKey == aIndex && csvs.SecondKey == bIndex && csvs.ThirdKey == cIndex && csvs.FourthKey == dIndex)
				return csv[i].Label.TrimStart(new char[0]);
		}
		return string.Empty;
	}
}
