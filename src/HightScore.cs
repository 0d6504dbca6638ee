/*
 * Shows the locally saved high scores each time the object is enabled. It clears the grid, reads
 * up to ten stored entries from PlayerPrefs (slots High0 to High9, each with Name, Date and Score
 * keys), sorts them highest score first and adds one ScoreItem row per entry. Nothing is listed
 * unless the ListHightScore key exists.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using UnityEngine;

public class HightScore : MonoBehaviour
{
	public GameObject grid;
	public GameObject scoreItem;

	void OnEnable ()
	{
		// Earlier rows are destroyed, so each enable shows only a fresh set of rows.
		foreach (Transform trans in grid.transform) {
			Destroy(trans.gameObject);
		}

		if (PlayerPrefs.HasKey("ListHightScore")) {
			var scoreInfo = new List<ScoreInfo>();

			// Missing slots are skipped, so gaps among the ten indices just give fewer rows.
			for (int i = 0; i < 10; i++) {
				if (PlayerPrefs.HasKey("High" + i)) {
					var itemInfo = new ScoreInfo();
					itemInfo.CharacterName = PlayerPrefs.GetString("High" + i + "Name");
					itemInfo.DateScore = PlayerPrefs.GetString("High" + i + "Date");
					itemInfo.Score = PlayerPrefs.GetInt("High" + i + "Score");
					scoreInfo.Add(itemInfo);
				}
			}

			// With isAsc false the comparer swaps its arguments, giving descending order: for
			// scores 5 and 9 it compares 9 to 5, gets 1, and puts 9 first.
			scoreInfo = CreateSortList<ScoreInfo>(scoreInfo, "Score", false);

			scoreInfo.ForEach((ScoreInfo x) => {
				var go = Instantiate(scoreItem);
				go.GetComponent<ScoreItem>().SetData(x);
				// Assigning parent keeps the world transform, so the scale may be altered; the
				// next line resets it.
				go.transform.parent = grid.transform;
				go.transform.localScale = Vector3.one;
			});

			Debug.Log("Calling create list:" + scoreInfo.Count);
		}
	}

	/// <summary>
	/// Sorts a copy of the input by a property found by name through reflection. Values that are
	/// not IComparable, or a null left-hand value, compare as equal, and List.Sort is unstable, so
	/// equal keys may come out in any order.
	/// </summary>
	private List<T> CreateSortList<T>(IEnumerable<T> dataSource, string fieldName, bool isAsc)
	{
		List<T> list = new List<T>();
		list.AddRange(dataSource);

		Type type = typeof(T);
		var propInfo = type.GetProperty(fieldName);

		Comparison<T> comparison = (a, b) => {
			var va = isAsc ? propInfo.GetValue(a, null) : propInfo.GetValue(b, null);
			var vb = isAsc ? propInfo.GetValue(b, null) : propInfo.GetValue(a, null);

			return (va is IComparable) ? ((IComparable) va).CompareTo(vb) : 0;
		};
		list.Sort(comparison);
		return list;
	}
}
