using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Fills a table with one row per item, made from a row template under the table, one row a frame.
/// </summary>
public abstract class Helper_Populator<T> : MonoBehaviour
{
	public GameObject rowTemplate;

	private List<GameObject> rows = new List<GameObject>();
	// Clear bumps this, so a population still running from an earlier call stops adding rows.
	private int generation;

	public abstract void CreateObject (T source, GameObject obj, int index);

	public void Clear ()
	{
		generation++;
		foreach (GameObject row in rows) {
			Destroy(row);
		}
		rows.Clear();
	}

	public void PopulateAsync (T[] items)
	{
		StartCoroutine(Populate(items, generation));
	}

	private IEnumerator Populate (T[] items, int populateGeneration)
	{
		for (int i = 0; i < items.Length && populateGeneration == generation; i++) {
			GameObject row = Instantiate(rowTemplate, rowTemplate.transform.parent);
			row.name = rowTemplate.name + (i + 1);
			row.SetActive(true);
			rows.Add(row);
			CreateObject(items[i], row, i);
			yield return null;
		}
	}
}
