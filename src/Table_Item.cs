/*
 * Loads item rows from a text asset into ItemData records keyed by the first column. LoadData
 * decodes, passes the text through AES256Cipher.AES_decrypt, skips two header lines and maps five
 * comma-separated columns per line. The indexer returns null for unknown keys and AllKeys returns
 * keys ascending.
 */
using UnityEngine;
using System.Text;
using System;
using System.Linq;
using System.Collections.Generic;

public class Table_Item
{
	/// <summary>
	/// The key and ItemKey are parsed from the same first column.
	/// </summary>
	private Dictionary<int, ItemData> dataDic = new Dictionary<int, ItemData>();

	public Table_Item()
	{

	}

	public Dictionary<int, ItemData> Data
	{
		get { return dataDic; }
	}

	public ItemData this[int code]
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
			// Equivalent to sorting the keys ascending, since ItemKey equals the key.
			listKeys.Sort((x, y) => dataDic[x].ItemKey.CompareTo(dataDic[y].ItemKey));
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

		for (int rowNo= 2; rowNo < rows.Length; rowNo++)
		{
			int colNo = 0;

			string[] cols = rows[rowNo].Split (',');

			// Lines without a comma are ignored. Columns run ItemKey, Name, ItemType, ItemValue,
			// Resource; a missing trailing column gives int.MaxValue or string.Empty, and an empty
			// ItemType or ItemValue cell throws FormatException.
			if( cols.Length > 1 )
			dataDic.Add(Convert.ToInt32(cols[0]), new ItemData {	ItemKey = colNo < cols.Length ? Convert.ToInt32(cols[colNo++].Trim()) : int.MaxValue,
	                                                                                    Name = colNo < cols.Length ? cols[colNo++].Trim() : string.Empty,
	                                                                                    ItemType = colNo < cols.Length ? Convert.ToInt32(cols[colNo++].Trim()) : int.MaxValue,
	                                                                                    ItemValue = colNo < cols.Length ? Convert.ToInt32(cols[colNo++].Trim()) : int.MaxValue,
	                                                                                   Resource = colNo < cols.Length ? cols[colNo++].Trim() : string.Empty
			});
		}
	}

	public class ItemData
	{
        public int ItemKey;
        public string Name;
        public int ItemType;
        public int ItemValue;
        public string Resource;
    }
}
