/*
 * Reads bubble definitions from a text asset into BubbleDataData records keyed by the first
 * column. LoadData decodes the bytes, runs them through AES256Cipher.AES_decrypt, drops two header
 * lines and maps each comma-separated line onto the fields in declaration order. Lookups return
 * null for absent keys, and AllKeys gives the keys in ascending order.
 */
using UnityEngine;
using System.Text;
using System;
using System.Linq;
using System.Collections.Generic;

public class Table_BubbleData
{
	/// <summary>
	/// Cleared and refilled by each LoadData call; the key always equals the row's BubbleKey.
	/// </summary>
	private Dictionary<int, BubbleDataData> dataDic = new Dictionary<int, BubbleDataData>();

	public Table_BubbleData()
	{

	}

	public Dictionary<int, BubbleDataData> Data
	{
		get { return dataDic; }
	}

	public BubbleDataData this[int code]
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
			// BubbleKey is parsed from the key column, so the sort yields ascending keys; each
			// access allocates a new list.
			listKeys.Sort((x, y) => dataDic[x].BubbleKey.CompareTo(dataDic[y].BubbleKey));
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
		string[] rows = _DecAssetString.Split (new string[] { "\n" } , StringSplitOptions.None);

		// Index 2 is the first data line; the two lines before it are never read.
		for (int rowNo= 2; rowNo < rows.Length; rowNo++)
		{
			int colNo = 0;

			string[] cols = rows[rowNo].Split (',');

			// Single-piece lines such as a trailing blank are skipped. Columns must appear in the
			// order BubbleKey, Grade, Name, LimitType, LimitValue, OrderNo, Default, UseYN,
			// Resource; any trailing column a row omits becomes int.MaxValue or string.Empty,
			// while a present but non-numeric integer cell throws FormatException.
			if( cols.Length > 1 )
			dataDic.Add(Convert.ToInt32(cols[0]), new BubbleDataData {	BubbleKey = colNo < cols.Length ? Convert.ToInt32(cols[colNo++].Trim()) : int.MaxValue,
	                                                                                    Grade = colNo < cols.Length ? Convert.ToInt32(cols[colNo++].Trim()) : int.MaxValue,
	                                                                                    Name = colNo < cols.Length ? cols[colNo++].Trim() : string.Empty,
	                                                                                    LimitType = colNo < cols.Length ? Convert.ToInt32(cols[colNo++].Trim()) : int.MaxValue,
																						LimitValue = colNo < cols.Length ? Convert.ToInt32(cols[colNo++].Trim()) : int.MaxValue,
																						OrderNo = colNo < cols.Length ? Convert.ToInt32(cols[colNo++].Trim()) : int.MaxValue,
																						Default = colNo < cols.Length ? Convert.ToInt32(cols[colNo++].Trim()) : int.MaxValue,
	                                                                                   UseYN = colNo < cols.Length ? cols[colNo++].Trim() : string.Empty,
	                                                                                   Resource = colNo < cols.Length ? cols[colNo++].Trim() : string.Empty
			});
		}
	}

	/// <summary>
	/// Name, UseYN and Resource are trimmed strings; the other fields are integers.
	/// </summary>
	public class BubbleDataData
	{
        public int BubbleKey;
        public int Grade;
        public string Name;
        public int LimitType;
        public int LimitValue;
        public int OrderNo;
        public int Default;
        public string UseYN;
        public string Resource;
    }
}
