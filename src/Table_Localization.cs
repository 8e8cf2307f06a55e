/*
 * Maps integer codes to localized text loaded from a text asset, returning string.Empty for an
 * unknown code. Unlike the other tables, every line is read with no header rows, lines split on
 * "\r\n" or "\n", and each line is cut at its first comma only, so the text may contain commas.
 */
using UnityEngine;
using System.Text;
using System;
using System.Collections.Generic;
using System.Linq;

public class Table_Localization
{
	private Dictionary<int, Localization> dataDic = new Dictionary<int, Localization>();

	public Table_Localization()
	{

	}

	public Dictionary<int, Localization> Data
	{
		get { return dataDic; }
	}

	public string this[int code]
	{
		get
		{
			if (dataDic.ContainsKey(code) == true)
				return dataDic[code].Value;

			return string.Empty;
		}
	}

	public List<int> AllKeys
	{
		get
		{
			List<int> listKeys = dataDic.Keys.ToList();
			listKeys.Sort((x, y) => dataDic[x].Code.CompareTo(dataDic[y].Code));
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
		string[] row = _DecAssetString.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.None);

		for (int i = 0; i < row.Length; i++)
		{
			if (string.IsNullOrEmpty(row[i]))
				continue;

			// A non-empty line without a comma gives -1 here, and the Substring call below then
			// throws.
			int idx = row[i].IndexOf(',');
			int code = Convert.ToInt32(row[i].Substring(0, idx));
			string value = row[i].Substring(idx + 1);
			// A literal backslash-n in the text becomes a real line break, e.g. "A\nB" displays on
			// two lines.
			if(value.Contains("\\n"))
				value = value.Replace("\\n","\n");
			dataDic.Add(code,
				new Localization
				{
					Code = code,
					Value = value			
				});
		}
	}

	public class Localization
	{
		public int Code;
		public string Value;
	}
}
