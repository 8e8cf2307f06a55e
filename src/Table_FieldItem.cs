/*
 * Builds a table of FieldItemData records from a text asset, keyed by each row's first column.
 * LoadData decodes the asset as UTF-8, passes it through AES256Cipher.AES_decrypt, skips the first
 * two lines and converts every column of each remaining line to an integer. Callers read the
 * records through the indexer, Data or AllKeys after loading.
 */
using UnityEngine;
using System.Text;
using System;
using System.Linq;
using System.Collections.Generic;

public class Table_FieldItem
{
	/// <summary>
	/// Holds the rows from the last LoadData; the key matches Xposition.
	/// </summary>
	private Dictionary<int, FieldItemData> dataDic = new Dictionary<int, FieldItemData>();

	public Table_FieldItem()
	{

	}

	public Dictionary<int, FieldItemData> Data
	{
		get { return dataDic; }
	}

	public FieldItemData this[int code]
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
			// Xposition comes from the key column, so this returns keys in ascending order; a
			// fresh list is sorted on every access.
			listKeys.Sort((x, y) => dataDic[x].Xposition.CompareTo(dataDic[y].Xposition));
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

		// The first two lines are headers and are never parsed.
		for (int rowNo= 2; rowNo < rows.Length; rowNo++)
		{
			int colNo = 0;

			string[] cols = rows[rowNo].Split (',');

			// Every column is converted with Convert.ToInt32, so any blank or non-integer cell
			// throws FormatException. A row shorter than eight columns sets its missing trailing
			// fields to int.MaxValue, and a duplicate key throws from Add.
			if( cols.Length > 1 )
			dataDic.Add(Convert.ToInt32(cols[0]), new FieldItemData {	Xposition = colNo < cols.Length ? Convert.ToInt32(cols[colNo++].Trim()) : int.MaxValue,
	                                                                                    Count = colNo < cols.Length ? Convert.ToInt32(cols[colNo++].Trim()) : int.MaxValue,
	                                                                                    Jewel1 = colNo < cols.Length ? Convert.ToInt32(cols[colNo++].Trim()) : int.MaxValue,
	                                                                                    Jewel2 = colNo < cols.Length ? Convert.ToInt32(cols[colNo++].Trim()) : int.MaxValue,
	                                                                                    Jewel3 = colNo < cols.Length ? Convert.ToInt32(cols[colNo++].Trim()) : int.MaxValue,
	                                                                                    Jewel4 = colNo < cols.Length ? Convert.ToInt32(cols[colNo++].Trim()) : int.MaxValue,
	                                                                                    Jewel5 = colNo < cols.Length ? Convert.ToInt32(cols[colNo++].Trim()) : int.MaxValue,
	                                                                                   Mini = colNo < cols.Length ? Convert.ToInt32(cols[colNo++].Trim()) : int.MaxValue
			});
		}
	}

	/// <summary>
	/// Count here is a per-row column, separate from the table's own Count property.
	/// </summary>
	public class FieldItemData
	{
        public int Xposition;
        public int Count;
        public int Jewel1;
        public int Jewel2;
        public int Jewel3;
        public int Jewel4;
        public int Jewel5;
        public int Mini;
    }
}
