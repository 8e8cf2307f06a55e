/*
 * Loads achievement rows from a text asset into a dictionary keyed by each row's first column, and
 * serves them by key, as a sorted key list or as the raw dictionary. LoadData decodes the asset
 * bytes as UTF-8, passes the text through AES256Cipher.AES_decrypt, then splits the result into
 * lines and commas to build one AchievementData per line. Nothing is available until LoadData has
 * run, and each call replaces what the previous call loaded.
 */
using UnityEngine;
using System.Text;
using System;
using System.Linq;
using System.Collections.Generic;

public class Table_Achievement
{
	/// <summary>
	/// Filled only by LoadData; each key is the parsed first column, which is also the value stored
	/// in AchievementKey.
	/// </summary>
	private Dictionary<int, AchievementData> dataDic = new Dictionary<int, AchievementData>();

	public Table_Achievement()
	{

	}

	/// <summary>
	/// Returns the live dictionary rather than a copy, so changes made through it show up in the
	/// indexer, AllKeys and Count.
	/// </summary>
	public Dictionary<int, AchievementData> Data
	{
		get { return dataDic; }
	}

	/// <summary>
	/// An unknown code gives null instead of throwing, so callers must check the result.
	/// </summary>
	public AchievementData this[int code]
	{
		get
		{
			if (dataDic.ContainsKey(code) == true)
				return dataDic[code];

			return null;
		}
	}

	public List<int> AllKeys
	{
		get
		{
			List<int> listKeys = dataDic.Keys.ToList();
			// Every call builds and sorts a new list; AchievementKey is read from the same column
			// as the key, so this is ascending key order, e.g. keys 30, 10, 20 come back as 10,
			// 20, 30.
			listKeys.Sort((x, y) => dataDic[x].AchievementKey.CompareTo(dataDic[y].AchievementKey));
			return listKeys;
		}
	}

	public int Count
	{
		get { return dataDic.Count; }
	}

	public void LoadData(TextAsset mydata)
	{
		// Clearing first means a load that throws partway keeps only the rows added before the
		// failure.
		dataDic.Clear();
		var _AssetString = Encoding.UTF8.GetString(mydata.bytes);
		var _DecAssetString = AES256Cipher.AES_decrypt(_AssetString);
		// Lines are split on "\n" alone, so a trailing "\r" stays on each line's last column; the
		// Trim calls below strip it from every field.
		string[] rows = _DecAssetString.Split (new string[] { "\n" } , StringSplitOptions.None);

		// Starts at index 2, so the first two lines are treated as headers and never parsed.
		for (int rowNo= 2; rowNo < rows.Length; rowNo++)
		{
			int colNo = 0;

		// The split has no quoting, so a text cell that holds a comma shifts every later column by
		// one.
		string[] cols = rows[rowNo].Split (',');

			// Skips lines that split into a single piece, such as the empty string after a final
			// newline. Initializer assignments run left to right, so colNo walks the columns in
			// the listed field order. A column past the end of a short row gets int.MaxValue or
			// string.Empty, but an empty numeric cell throws FormatException, and a repeated
			// first-column value makes Add throw ArgumentException.
			if( cols.Length > 1 )
			dataDic.Add(Convert.ToInt32(cols[0]), new AchievementData {AchievementKey = colNo < cols.Length ? Convert.ToInt32(cols[colNo++].Trim()) : int.MaxValue,
                                                                                                                                                        AchievementType = colNo < cols.Length ? Convert.ToInt32(cols[colNo++].Trim()) : int.MaxValue,
                                                                                                                                                        Category = colNo < cols.Length ? Convert.ToInt32(cols[colNo++].Trim()) : int.MaxValue,
                                                                                                                                                        CategoryOrderNo = colNo < cols.Length ? Convert.ToInt32(cols[colNo++].Trim()) : int.MaxValue,
                                                                                                                                                        RequiredID = colNo < cols.Length ? Convert.ToInt32(cols[colNo++].Trim()) : int.MaxValue,
                                                                                                                                                        RewardType = colNo < cols.Length ? Convert.ToInt32(cols[colNo++].Trim()) : int.MaxValue,
                                                                                                                                                        RewardValue = colNo < cols.Length ? Convert.ToInt32(cols[colNo++].Trim()) : int.MaxValue,
                                                                                                                                                        Name = colNo < cols.Length ? cols[colNo++].Trim() : string.Empty,
                                                                                                                                                        Description = colNo < cols.Length ? cols[colNo++].Trim() : string.Empty,
                                                                                                                                                        DescriptionEng = colNo < cols.Length ? cols[colNo++].Trim() : string.Empty,
                                                                                                                                                        DesTextKey = colNo < cols.Length ? Convert.ToInt32(cols[colNo++].Trim()) : int.MaxValue,
                                                                                                                                                        RequireCount = colNo < cols.Length ? Convert.ToInt32(cols[colNo++].Trim()) : int.MaxValue,
                                                                                                                                                        MarketExp = colNo < cols.Length ? Convert.ToInt32(cols[colNo++].Trim()) : int.MaxValue,
                                                                                                                                                        UseYN = colNo < cols.Length ? cols[colNo++].Trim() : string.Empty,
                                                                                                                                                        AGCSid = colNo < cols.Length ? cols[colNo++].Trim() : string.Empty,
                                                                                                                                                        GPGSid = colNo < cols.Length ? cols[colNo++].Trim() : string.Empty
																						
			});
		}
	}

	/// <summary>
	/// One parsed row; UseYN, AGCSid and GPGSid are kept as trimmed text, not converted.
	/// </summary>
	public class AchievementData
	{
        public int AchievementKey;
        public int AchievementType;
        public int Category;
        public int CategoryOrderNo;
        public int RequiredID;
        public int RewardType;
        public int RewardValue;
        public string Name;
        public string Description;
        public string DescriptionEng;
        public int DesTextKey;
        public int RequireCount;
        public int MarketExp;
        public string UseYN;
        public string AGCSid;
        public string GPGSid;
    }
}
