/*
 * Highlights a column and a row in a grid whose children are rows, with each row's cells under the
 * row's second child. CurrentColHL and CurrentRowHL track the two highlights, and they interact.
 * Column painting skips the highlighted row. Selecting a row sets that row's cell in the
 * highlighted column clear and repaints it when the row is deselected. RowCount is read once in
 * Start, so the private painters ignore rows added later, while ValidRows reads the live child
 * count.
 */
using UnityEngine.UI;
using UnityEngine;

public class DisplayController_BP : MonoBehaviour
{
	public Color32 LineItemHI;
	public Color32 Transparent;
	public GameObject[] LineItems;
	public GameObject[] PayoutPanels;
	private int RowCount;
	public Color32 HandHighLight = Color.red;
	public Color32 HandNormal = Color.yellow;
	public int fntNormal = 24;
	public int fntLarge = 38;
	public Color32 HighLightColor = Color.red;
	public Color32 HighLightOFF = Color.black;
	public Color32 LineItemOff = Color.blue;

	private int CurrentColHL = -1;
	private int CurrentRowHL = -1;

	public int DisplayGame = 1;
	private int HLRow = -1;

	private void Start()
	{
		RowCount = transform.childCount;
	}

	public int ValidRows()
	{
		return transform.childCount;
	}

	public void ClearHighAllHighlights()
	{
		ClearCurrentColumn();
		ClearCurrentRow();
	}

	public void HighLightColumn(int col)
	{
		if (CurrentColHL != -1)
		{
			_HLColumn(CurrentColHL, HighLightOFF);
			CurrentColHL = -1;
		}

		_HLColumn(col, HighLightColor);
		CurrentColHL = col;
	
	}

	public void ClearCurrentColumn()
	{
		if (CurrentColHL != -1)
		{
			_HLColumn(CurrentColHL, HighLightOFF);
			CurrentColHL = -1;
		}
	}

	private void _HLColumn(int col, Color32 hlColor)
	{
		// Only columns 0 to 4 are painted, yet HighLightColumn still records any other value as
		// current.
		if (col > 4 || col < 0)
			return;

		for (int x = 0; x < RowCount; x++)
		{

			// Skipping the highlighted row keeps the clear cell that HighLightRow set, so the row
			// color shows through.
			if (x != CurrentRowHL)
			{

				GameObject go = transform.GetChild(x).GetChild(1).GetChild(col).gameObject;
				Image img = go.GetComponent<Image>();
				img.color = hlColor;
			}
	
		}
	}

	/*
	 * Row Selection Section
	 * Row High Light Control
	 */
	public void HighLightRow(int row)
	{
		// Selecting the row that is already current skips this restore and just reapplies the
		// highlight.
		if (CurrentRowHL != -1 && CurrentRowHL != row)
		{
			_HLRow(CurrentRowHL, LineItemOff);

			if (CurrentColHL != -1)
			{
				GameObject go = transform.GetChild(CurrentRowHL).GetChild(1).GetChild(CurrentColHL).gameObject;
				Image img = go.GetComponent<Image>();
				img.color = HighLightColor;
			}

			CurrentRowHL = -1;
		}

		if (row < RowCount)
		{
			_HLRow(row, LineItemHI);

			if (CurrentColHL != -1)
			{
				GameObject go = transform.GetChild(row).GetChild(1).GetChild(CurrentColHL).gameObject;
				Image img = go.GetComponent<Image>();
				img.color = Color.clear;
			}

			CurrentRowHL = row;
		}
	}
	public void ClearCurrentRow()
	{
		if (CurrentRowHL != -1)
		{
			_HLRow(CurrentRowHL, LineItemOff);
			CurrentRowHL = -1;
		}
	}

	private void _HLRow(int row, Color32 hlColor)
	{
		if (row < RowCount)
		{
			transform.GetChild(row).gameObject.GetComponent<Image>().color = hlColor;
		}
	}
}
