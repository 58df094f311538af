/*
 * Row of page-indicator dots: setPageCount instantiates pagePrefab children up to the count or
 * destroys extras from the front, and setPage colours the dot at the chosen index active and the
 * rest inactive.
 */
using UnityEngine;
using UnityEngine.UI;

public class PageControl : MonoBehaviour
{
	/// <summary>
	/// -1 matches no real count, so the first setPageCount call builds the dots.
	/// </summary>
	public int numPages = -1;
	public int page;
	public GameObject pagePrefab;
	public Color inactivePageColor;
	public Color activePageColor;

	//--------------------------------------------------------

	public void setPageCount(int newNumPages)
	{
		if (numPages == newNumPages)
		{
			return;
		}

		numPages = newNumPages;

		int numActivatedPages = transform.childCount;

		if (numPages > numActivatedPages)
		{
			for (int q=numActivatedPages; q<numPages; q++)
			{
				GameObject newPage = GameObject.Instantiate(pagePrefab);
				newPage.transform.SetParent(transform, false);
				newPage.transform.localPosition = Vector3.one;
				newPage.transform.localScale = Vector3.one;
			}
		}
		else if (numPages < transform.childCount)
		{
			// Example: 5 children and 3 pages gives count 2, so the first two children are
			// destroyed.
			int count = numActivatedPages - numPages;
			foreach (Transform child in transform)
			{
				GameObject.Destroy(child.gameObject);
				count--;
				if (count <= 0)
				{
					break;
				}
			}
		}
	}

	public void setPage(int newPage)
	{
		page = newPage;

		// p counts only children with an Image, so children without one do not shift which dot is
		// highlighted.
		int p = 0;
		foreach (Transform child in transform)
		{
			Image img = child.gameObject.GetComponent<Image>();
			if (img != null)
			{
				img.color = (p == page) ? activePageColor : inactivePageColor;
				p++;
			}
		}
	}
}
