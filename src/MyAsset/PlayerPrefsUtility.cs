/*
 * Stores a list in PlayerPrefs as one comma-joined string, with invariant culture so decimal
 * points survive a change of locale. LoadList splits the string and converts each part back with
 * Convert.ChangeType.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace MyAsset
{
	/// <summary>
	/// リストをPlayerPrefsに保存する（値はカンマ区切りの文字列）
	/// </summary>
	public static class PlayerPrefsUtility
	{
		// 未保存なら空のリスト
		public static List<T> LoadList<T> (string key)
		{
			var list = new List<T> ();
			string saved = PlayerPrefs.GetString (key);
			// A missing key reads as an empty string, and so does a saved empty list; both give an
			// empty list.
			if (saved.Length == 0) {
				return list;
			}
			foreach (string value in saved.Split (',')) {
				list.Add ((T)Convert.ChangeType (value, typeof(T), CultureInfo.InvariantCulture));
			}
			return list;
		}

		// 保存済みのリストを置き換える
		public static void CleanSaveList<T> (string key, List<T> list)
		{
			// For example, the list 1, 2, 3 is saved as "1,2,3".
			PlayerPrefs.SetString (key, string.Join (",", list.ConvertAll (value => Convert.ToString (value, CultureInfo.InvariantCulture))));
		}
	}
}
