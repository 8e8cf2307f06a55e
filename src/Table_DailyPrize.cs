/*
 * Loads daily prize rows from a text asset into DailyPrizeData records keyed by the first column.
 * LoadData clears the dictionary, decodes UTF-8, calls AES256Cipher.AES_decrypt, skips two header
 * lines and parses each remaining comma-separated line. The indexer, AllKeys and Count expose the
 * result.
 */
using UnityEngine;
using System.Text;
using System;
using System.Linq;
using System.Collections.Generic;

public class Table_DailyPrize
{
	/// <summary>
	/// The key is the first column, and DailyPrizeKey holds the same value.
	/// </summary>
	private Dictionary<int, DailyPrizeData> dataDic = new Dictionary<int, DailyPrizeData>();

	public Table_DailyPrize()
	{

	}

	public Dictionary<int, DailyPrizeData> Data
	{
		get { return dataDic; }
	}

	public DailyPrizeData this[int code]
	{
		get
		{
			// Absent codes give null.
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
			// Sorting on DailyPrizeKey is sorting on the key itself, so the order is ascending,
			// e.g. 3, 1, 2 becomes 1, 2, 3.
			listKeys.Sort((x, y) => dataDic[x].DailyPrizeKey.CompareTo(dataDic[y].DailyPrizeKey));
			return listKeys;
		}
	}

	public int Count
	{
		get { return dataDic.Count; }
	}

	public void LoadData(TextAsset mydata)
	{
		dataDic.Clear();
		var _AssetString = Encoding.UTF8.GetString(mydata.bytes);
		var _DecAssetString = AES256Cipher.AES_decrypt(_AssetString);
		// Only "\n" separates lines; a trailing "\r" is removed by Trim, including from UseYN.
		string[] rows = _DecAssetString.Split (new string[] { "\n" } , StringSplitOptions.None);

		for (int rowNo= 2; rowNo < rows.Length; rowNo++)
		{
			int colNo = 0;

			string[] cols = rows[rowNo].Split (',');

			// Lines with no comma are skipped. Fields are filled left to right, so a six-column
			// row leaves UseYN as string.Empty and a five-column row also sets RewardRate to
			// int.MaxValue; a repeated key throws ArgumentException from Add.
			if( cols.Length > 1 )
			dataDic.Add(Convert.ToInt32(cols[0]), new DailyPrizeData {	DailyPrizeKey = colNo < cols.Length ? Convert.ToInt32(cols[colNo++].Trim()) : int.MaxValue,
	                                                                                    RewardType = colNo < cols.Length ? Convert.ToInt32(cols[colNo++].Trim()) : int.MaxValue,
	                                                                                    RewardValue = colNo < cols.Length ? Convert.ToInt32(cols[colNo++].Trim()) : int.MaxValue,
	                                                                                    LimitType = colNo < cols.Length ? Convert.ToInt32(cols[colNo++].Trim()) : int.MaxValue,
	                                                                                    CoolTime = colNo < cols.Length ? Convert.ToInt32(cols[colNo++].Trim()) : int.MaxValue,
	                                                                                    RewardRate = colNo < cols.Length ? Convert.ToInt32(cols[colNo++].Trim()) : int.MaxValue,
	                                                                                   UseYN = colNo < cols.Length ? cols[colNo++].Trim() : string.Empty
			});
		}
	}

	/// <summary>
	/// All fields but UseYN are integers parsed from the row.
	/// </summary>
	public class DailyPrizeData
	{
        public int DailyPrizeKey;
        public int RewardType;
        public int RewardValue;
        public int LimitType;
        public int CoolTime;
        public int RewardRate;
        public string UseYN;
    }
}
