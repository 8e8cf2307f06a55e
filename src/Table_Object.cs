/*
 * Loads object definitions from a text asset into ObjectData records keyed by the first column.
 * LoadData decodes UTF-8, passes the text through AES256Cipher.AES_decrypt, drops two header lines
 * and parses each line's columns in field order, with SpawnTime as the only floating-point value.
 * The indexer, Data, AllKeys and Count read the resulting dictionary.
 */
using UnityEngine;
using System.Text;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Globalization;

public class Table_Object
{
	/// <summary>
	/// Replaced wholesale on each LoadData; the key equals each record's ID.
	/// </summary>
	private Dictionary<int, ObjectData> dataDic = new Dictionary<int, ObjectData>();

	public Table_Object()
	{

	}

	public Dictionary<int, ObjectData> Data
	{
		get { return dataDic; }
	}

	public ObjectData this[int code]
	{
		get
		{
			// Returns null for a code with no row.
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
			// ID is read from the key column, so keys come back ascending; the list is rebuilt
			// each call.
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

		// Starts after the two header lines.
		for (int rowNo= 2; rowNo < rows.Length; rowNo++)
		{
			int colNo = 0;

			string[] cols = rows[rowNo].Split (',');

			// Lines that split into one piece are skipped. SpawnTime is parsed with
			// CultureInfo.InvariantCulture, so "0.5" reads as 0.5 whatever the device locale, and
			// a missing SpawnTime column becomes float.MaxValue. Missing integer columns become
			// int.MaxValue, empty integer cells throw FormatException, and duplicate IDs throw
			// from Add.
			if( cols.Length > 1 )
			dataDic.Add(Convert.ToInt32(cols[0]), new ObjectData {	ID = colNo < cols.Length ? Convert.ToInt32(cols[colNo++].Trim()) : int.MaxValue,
	                                                                                    Name = colNo < cols.Length ? cols[colNo++].Trim() : string.Empty,
	                                                                                    Type = colNo < cols.Length ? Convert.ToInt32(cols[colNo++].Trim()) : int.MaxValue,
	                                                                                    Value = colNo < cols.Length ? Convert.ToInt32(cols[colNo++].Trim()) : int.MaxValue,
	                                                                                    Priority = colNo < cols.Length ? Convert.ToInt32(cols[colNo++].Trim()) : int.MaxValue,
	                                                                                    Rate = colNo < cols.Length ? Convert.ToInt32(cols[colNo++].Trim()) : int.MaxValue,
	                                                                                    Resource = colNo < cols.Length ? cols[colNo++].Trim() : string.Empty,
	                                                                                    SpawnTime = colNo < cols.Length ? Convert.ToSingle(cols[colNo++].Trim(), CultureInfo.InvariantCulture) : float.MaxValue,
	                                                                                   Usable = colNo < cols.Length ? Convert.ToInt32(cols[colNo++].Trim()) : int.MaxValue
			});
		}
	}

	/// <summary>
	/// Name and Resource are strings, SpawnTime is a float, and the rest are integers.
	/// </summary>
	public class ObjectData
	{
        public int ID;
        public string Name;
        public int Type;
        public int Value;
        public int Priority;
        public int Rate;
        public string Resource;
        public float SpawnTime;
        public int Usable;
    }
}
