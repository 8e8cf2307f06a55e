/*
 * Loads shop entries from a text asset into ShopData records keyed by the first column. LoadData
 * decodes the asset bytes as UTF-8, passes the text through AES256Cipher.AES_decrypt, skips two
 * header lines and maps thirteen comma-separated columns onto the fields in declaration order.
 * Only ShopKey, ProductType, RewardType and RewardValue are converted to integers; everything else
 * is stored as trimmed text. The indexer returns null for unknown keys.
 */
using UnityEngine;
using System.Text;
using System;
using System.Linq;
using System.Collections.Generic;

public class Table_Shop
{
	/// <summary>
	/// Each key is the first column and equals the record's ShopKey.
	/// </summary>
	private Dictionary<int, ShopData> dataDic = new Dictionary<int, ShopData>();

	public Table_Shop()
	{

	}

	public Dictionary<int, ShopData> Data
	{
		get { return dataDic; }
	}

	public ShopData this[int code]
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
			// ShopKey comes from the key column, so this is an ascending key sort performed anew
			// on every access.
			listKeys.Sort((x, y) => dataDic[x].ShopKey.CompareTo(dataDic[y].ShopKey));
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

		// Index 2 is the first data line; the two header lines are not parsed.
		for (int rowNo= 2; rowNo < rows.Length; rowNo++)
		{
			int colNo = 0;

			string[] cols = rows[rowNo].Split (',');

			// Lines without a comma are skipped. Because the split has no quoting, a price or name
			// cell that contains a comma misaligns every later column, which can make RewardType
			// or RewardValue receive text and throw FormatException. Missing trailing columns
			// become string.Empty or int.MaxValue, and a duplicate ShopKey throws from Add.
			if( cols.Length > 1 )
			dataDic.Add(Convert.ToInt32(cols[0]), new ShopData {	ShopKey = colNo < cols.Length ? Convert.ToInt32(cols[colNo++].Trim()) : int.MaxValue,
	                                                                                    AndroidPID = colNo < cols.Length ? cols[colNo++].Trim() : string.Empty,
	                                                                                    IOSPID = colNo < cols.Length ? cols[colNo++].Trim() : string.Empty,
	                                                                                    PackageName = colNo < cols.Length ? cols[colNo++].Trim() : string.Empty,
	                                                                                    ProductType = colNo < cols.Length ? Convert.ToInt32(cols[colNo++].Trim()) : int.MaxValue,
	                                                                                    PriceType = colNo < cols.Length ? cols[colNo++].Trim() : string.Empty,
	                                                                                    AndroidPrice = colNo < cols.Length ? cols[colNo++].Trim() : string.Empty,
	                                                                                    IOSPrice = colNo < cols.Length ? cols[colNo++].Trim() : string.Empty,
	                                                                                    RewardType = colNo < cols.Length ? Convert.ToInt32(cols[colNo++].Trim()) : int.MaxValue,
	                                                                                    RewardValue = colNo < cols.Length ? Convert.ToInt32(cols[colNo++].Trim()) : int.MaxValue,
	                                                                                    UseYN = colNo < cols.Length ? cols[colNo++].Trim() : string.Empty,
	                                                                                    StartDtm = colNo < cols.Length ? cols[colNo++].Trim() : string.Empty,
	                                                                                   EndDtm = colNo < cols.Length ? cols[colNo++].Trim() : string.Empty
			});
		}
	}

	/// <summary>
	/// AndroidPrice, IOSPrice, StartDtm and EndDtm stay as the raw trimmed cell text; no number or
	/// date parsing happens here.
	/// </summary>
	public class ShopData
	{
        public int ShopKey;
        public string AndroidPID;
        public string IOSPID;
        public string PackageName;
        public int ProductType;
        public string PriceType;
        public string AndroidPrice;
        public string IOSPrice;
        public int RewardType;
        public int RewardValue;
        public string UseYN;
        public string StartDtm;
        public string EndDtm;
    }
}
