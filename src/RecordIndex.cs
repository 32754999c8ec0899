/*
 * Holds eight PlayerStats lists, one per RecordKind, which LoadAllLists fills from files named by
 * the given path plus a fixed suffix per kind. Every lookup picks a list with GetList and searches
 * it through the inherited FindTextMatch or FindText. ReadKindSpanText returns a label from
 * BuildLabel and passes the found text back through its ref argument. The other public methods fix
 * a kind and reshape those two results.
 */
using System.Collections.Generic;

internal sealed class RecordIndex : DataFileReader
{
	public enum RecordKind
	{
		First = 0,
		Second = 1,
		Third = 2,
		Fourth = 3,
		Fifth = 4,
		Sixth = 5,
		Seventh = 6,
		Eighth = 7
	}

	public RecordKind CurrentKind;

	private List<PlayerStats> firstList;
	private List<PlayerStats> secondList;
	private List<PlayerStats> thirdList;
	private List<PlayerStats> fourthList;
	private List<PlayerStats> fifthList;
	private List<PlayerStats> sixthList;
	private List<PlayerStats> seventhList;
	private List<PlayerStats> eighthList;

	public RecordIndex()
	{
		// Every list starts empty, so any lookup made before LoadAllLists searches empty lists.
		this.firstList = new List<PlayerStats>();
		this.secondList = new List<PlayerStats>();
		this.thirdList = new List<PlayerStats>();
		this.fourthList = new List<PlayerStats>();
		this.fifthList = new List<PlayerStats>();
		this.sixthList = new List<PlayerStats>();
		this.seventhList = new List<PlayerStats>();
		this.eighthList = new List<PlayerStats>();
		this.CurrentKind = RecordKind.First;
	}

	public bool LoadAllLists(string path)
	{
		// Each list loads independently, in kind order; no TryLoad result is checked, and the
		// method returns true regardless.
		this.TryLoad(path + StringDecoder.tg(1912881616), ref this.firstList);
		this.TryLoad(path + StringDecoder.tg(1912881655), ref this.secondList);
		this.TryLoad(path + StringDecoder.tg(1912881408), ref this.thirdList);
		this.TryLoad(path + StringDecoder.tg(1912881453), ref this.fourthList);
		this.TryLoad(path + StringDecoder.tg(1912881463), ref this.fifthList);
		this.TryLoad(path + StringDecoder.tg(1912881472), ref this.sixthList);
		this.TryLoad(path + StringDecoder.tg(1912881515), ref this.seventhList);
		this.TryLoad(path + StringDecoder.tg(1912881524), ref this.eighthList);
		return true;
	}

	public string ReadThirdText(int number, ref string text)
	{
		return this.ReadKindSpanText(RecordKind.Third, number, -1, ref text);
	}

	public string[] ReadKindRow(RecordKind kind, int number)
	{
		// Returns the found text, the label and the number as text, in that order.
		string[] array = new string[3];
		string text = string.Empty;
		string label = this.ReadKindSpanText(kind, number, -1, ref text);
		array[0] = text;
		array[1] = label;
		array[2] = number.ToString();
		return array;
	}

	public string[] ReadKindRowSpan(RecordKind kind, int number, int sub)
	{
		// Same shape as ReadKindRow, except that the third entry is sub rather than number.
		string[] array = new string[3];
		string text = string.Empty;
		string label = this.ReadKindSpanText(kind, number, sub, ref text);
		array[0] = text;
		array[1] = label;
		array[2] = sub.ToString();
		return array;
	}

	public string[] ReadSecondRow(int number)
	{
		return this.ReadKindRow(RecordKind.Second, number);
	}

	public string ReadFirstText(int number, ref string text)
	{
		// Reads from the Second list, the same list ReadSecondRow uses.
		return this.ReadKindSpanText(RecordKind.Second, number, -1, ref text);
	}

	public string[] ReadSeventhRow(int number, int sub)
	{
		// Only the Seventh and Fourth wrappers pass the caller's sub through; every other
		// fixed-kind wrapper uses -1 or FindText with the number alone.
		return this.ReadKindRowSpan(RecordKind.Seventh, number, sub);
	}

	public string FormatSeventhSpan(int number, int sub)
	{
		return this.SearchKindList(RecordKind.Seventh, number, sub);
	}

	public string ReadSeventhText(int number, int sub, ref string text)
	{
		return this.ReadKindSpanText(RecordKind.Seventh, number, sub, ref text);
	}

	public string FormatSecondLine(int number)
	{
		return this.FormatKindLine(RecordKind.Second, number);
	}

	public string[] ReadFifthRow(int number)
	{
		return this.ReadKindRow(RecordKind.Fifth, number);
	}

	public string FormatFifthLine(int number)
	{
		return this.FormatKindLine(RecordKind.Fifth, number);
	}

	public string ReadFifthText(int number, ref string text)
	{
		return this.ReadKindSpanText(RecordKind.Fifth, number, -1, ref text);
	}

	public string[] ReadSixthRow(int number)
	{
		return this.ReadKindRow(RecordKind.Sixth, number);
	}

	public string FormatSixthLine(int number)
	{
		return this.FormatKindLine(RecordKind.Sixth, number);
	}

	public string ReadSixthText(int number)
	{
		string text = string.Empty;
		return this.ReadKindSpanText(RecordKind.Sixth, number, -1, ref text);
	}

	public string ReadSixthTextInto(int number, ref string text)
	{
		return this.ReadKindSpanText(RecordKind.Sixth, number, -1, ref text);
	}

	public string[] ReadFirstRow(int number)
	{
		return this.ReadKindRow(RecordKind.First, number);
	}

	public string ReadFirstTextInto(int number, ref string text)
	{
		return this.ReadKindSpanText(RecordKind.First, number, -1, ref text);
	}

	public string ReadFirstTextValue(int number)
	{
		string text = string.Empty;
		return this.ReadKindSpanText(RecordKind.First, number, -1, ref text);
	}

	public string FormatFirstLine(int number)
	{
		return this.FormatKindLine(RecordKind.First, number);
	}

	public string ReadFourthText(int number, int sub, ref string text)
	{
		return this.ReadKindSpanText(RecordKind.Fourth, number, sub, ref text);
	}

	public string ReadEighthText(int number, ref string text)
	{
		return this.ReadKindText(RecordKind.Eighth, number, ref text);
	}

	public string ReadKindText(RecordKind kind, int number, ref string text)
	{
		return this.ReadKindSpanText(kind, number, -1, ref text);
	}

	public string ReadKindSpanText(RecordKind kind, int number, int sub, ref string text)
	{
		// The text and the label are built from the same kind, number and sub, so both describe
		// the same entry.
		text = this.SearchKindList(kind, number, sub);
		return this.BuildLabel(kind, number, sub);
	}

	public string BuildLabel(RecordKind kind, int number, int sub)
	{
		// Each of the eight kinds selects its own fixed prefix; a value outside them keeps the
		// empty prefix.
		string text = string.Empty;
		if (kind == RecordKind.First)
		{
			text = StringDecoder.tg(1912881280);
		}
		if (kind == RecordKind.Second)
		{
			text = StringDecoder.tg(1912881326);
		}
		if (kind == RecordKind.Third)
		{
			text = StringDecoder.tg(1912881314);
		}
		if (kind == RecordKind.Fourth)
		{
			text = StringDecoder.tg(1912881334);
		}
		if (kind == RecordKind.Fifth)
		{
			text = StringDecoder.tg(1912881355);
		}
		if (kind == RecordKind.Sixth)
		{
			text = StringDecoder.tg(1912881375);
		}
		if (kind == RecordKind.Seventh)
		{
			text = StringDecoder.tg(1912881361);
		}
		if (kind == RecordKind.Eighth)
		{
			text = StringDecoder.tg(1912881381);
		}
		// A negative sub means no sub part. Number 5 with sub -1 gives the prefix, "5" and the
		// closing text; with sub 2 it gives the prefix, "5", a separator, "2" and the closing
		// text.
		if (sub < 0)
		{
			return text + number.ToString() + StringDecoder.tg(1912881400);
		}
		return text + number.ToString() + StringDecoder.tg(1912881167) + sub.ToString() + StringDecoder.tg(1912881400);
	}

	public string SearchKindList(RecordKind kind, int number, int sub)
	{
		// sub is passed on to FindTextMatch, while FormatKindLine below calls FindText with the
		// number alone.
		return this.FindTextMatch(this.GetList(kind), number, sub);
	}

	public string FormatKindLine(RecordKind kind, int number)
	{
		return this.FindText(this.GetList(kind), number);
	}

	private List<PlayerStats> GetList(RecordKind kind)
	{
		// Sixth has no test of its own: it, and any value outside the eight kinds, falls through
		// to sixthList.
		if (kind == RecordKind.First)
		{
			return this.firstList;
		}
		if (kind == RecordKind.Second)
		{
			return this.secondList;
		}
		if (kind == RecordKind.Third)
		{
			return this.thirdList;
		}
		if (kind == RecordKind.Fourth)
		{
			return this.fourthList;
		}
		if (kind == RecordKind.Fifth)
		{
			return this.fifthList;
		}
		if (kind == RecordKind.Seventh)
		{
			return this.seventhList;
		}
		if (kind == RecordKind.Eighth)
		{
			return this.eighthList;
		}
		return this.sixthList;
	}
}
