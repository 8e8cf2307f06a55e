/*
 * Parses an advertisement table from a text asset into AdvertisementData records keyed by their
 * first column. The loader decodes UTF-8, passes the text through AES256Cipher.AES_decrypt, splits
 * it into lines and commas and skips two header lines. The indexer, AllKeys and Count all read the
 * dictionary filled by the most recent LoadData call.
 */
using UnityEngine;
using System.Text;
using System;
using System.Linq;
using System.Collections.Generic;

public class Table_Advertisement
{
	private Dictionary<int, AdvertisementData> dataDic = new Dictionary<int, AdvertisementData>();

	public Table_Advertisement()
	{

	}

	public Dictionary<int, AdvertisementData> Data
	{
		get { return dataDic; }
	}

	public AdvertisementData this[int code]
	{
		get
		{
			// A missing code yields null.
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
			// ID comes from column 0, the same text as the key, so this sorts keys ascending; the
			// list is rebuilt on every access.
			listKeys.Sort((x, y) => dataDic[x].ID.CompareTo(dataDic[y].ID));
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

			// Lines without a comma are skipped. A short row leaves its missing trailing fields at
			// int.MaxValue or string.Empty, an empty numeric cell throws FormatException, and a
			// duplicate ID throws from Add.
			if( cols.Length > 1 )
			dataDic.Add(Convert.ToInt32(cols[0]), new AdvertisementData {	ID = colNo < cols.Length ? Convert.ToInt32(cols[colNo++].Trim()) : int.MaxValue,
	                                                                                    Name = colNo < cols.Length ? cols[colNo++].Trim() : string.Empty,
	                                                                                   Description = colNo < cols.Length ? cols[colNo++].Trim() : string.Empty,
	                                                                                    MediaName = colNo < cols.Length ? cols[colNo++].Trim() : string.Empty,
	                                                                                    CoolTime = colNo < cols.Length ? Convert.ToInt32(cols[colNo++].Trim()) : int.MaxValue,
	                                                                                    ItemType = colNo < cols.Length ? Convert.ToInt32(cols[colNo++].Trim()) : int.MaxValue,
	                                                                                    ItemValue = colNo < cols.Length ? Convert.ToInt32(cols[colNo++].Trim()) : int.MaxValue,
	                                                                                    Remove = colNo < cols.Length ? Convert.ToInt32(cols[colNo++].Trim()) : int.MaxValue,
	                                                                                    UseYN = colNo < cols.Length ? Convert.ToInt32(cols[colNo++].Trim()) : int.MaxValue,
																						LimitCount = colNo < cols.Length ? Convert.ToInt32(cols[colNo++].Trim()) : int.MaxValue
			});
		}
	}

	public class AdvertisementData
	{
		public int    ID;
		public string Name;
		public string Description;
		public string MediaName;
		public int    CoolTime;
		public int    ItemType;
		public int    ItemValue;
		public int	  Remove;
		/// <summary>
		/// UseYN is an integer column in this table, so its cell must hold a number.
		/// </summary>
		public int	  UseYN;
		public int	  LimitCount;
	}
}
