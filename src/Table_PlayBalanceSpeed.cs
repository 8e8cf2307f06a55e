/*
 * Loads a table of four integer columns from a text asset into PlayBalanceSpeedData records keyed
 * by the first column. LoadData decodes UTF-8, passes the text through AES256Cipher.AES_decrypt,
 * skips two header lines and converts each cell with Convert.ToInt32. The indexer, AllKeys and
 * Count then read the loaded dictionary.
 */
using UnityEngine;
using System.Text;
using System;
using System.Linq;
using System.Collections.Generic;

public class Table_PlayBalanceSpeed
{
	private Dictionary<int, PlayBalanceSpeedData> dataDic = new Dictionary<int, PlayBalanceSpeedData>();

	public Table_PlayBalanceSpeed()
	{

	}

	public Dictionary<int, PlayBalanceSpeedData> Data
	{
		get { return dataDic; }
	}

	public PlayBalanceSpeedData this[int code]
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
			// Xposition is the key column, so the list is in ascending key order; each access
			// sorts a new copy.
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

		for (int rowNo= 2; rowNo < rows.Length; rowNo++)
		{
			int colNo = 0;

			string[] cols = rows[rowNo].Split (',');

			// Every cell must be an integer: a blank or a decimal such as "1.5" throws
			// FormatException. A row missing trailing columns gets int.MaxValue for them, and a
			// repeated first column throws ArgumentException.
			if( cols.Length > 1 )
			dataDic.Add(Convert.ToInt32(cols[0]), new PlayBalanceSpeedData {	Xposition = colNo < cols.Length ? Convert.ToInt32(cols[colNo++].Trim()) : int.MaxValue,
	                                                                                    LineSpeed = colNo < cols.Length ? Convert.ToInt32(cols[colNo++].Trim()) : int.MaxValue,
	                                                                                    BubbleSpeed = colNo < cols.Length ? Convert.ToInt32(cols[colNo++].Trim()) : int.MaxValue,
	                                                                                   Angle = colNo < cols.Length ? Convert.ToInt32(cols[colNo++].Trim()) : int.MaxValue
			});
		}
	}

	/// <summary>
	/// Angle is stored as an integer, so fractional angles cannot be expressed in the table.
	/// </summary>
	public class PlayBalanceSpeedData
	{
        public int Xposition;
        public int LineSpeed;
        public int BubbleSpeed;
        public int Angle;
    }
}
