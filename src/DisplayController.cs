/*
 * Highlights one payout panel and one hand row at a time in a pay table. HighLightRow first clears
 * the old row, then recolors and enlarges the label at that index under HandsPanel. It also
 * recolors the same child index in every payout panel and stores the index in HLRow so
 * ClearHighLight can restore it.
 */
using UnityEngine.UI;
using UnityEngine;


public class DisplayController : MonoBehaviour
{
	public GameObject HandsPanel;
	public GameObject[] PayoutPanels;
	public Color32 HandHighLight = Color.red;
	public Color32 HandNormal = Color.yellow;
	public int fntNormal = 24;
	public int fntLarge = 38;
	public Color32 HighLightColor = Color.red;
	public Color32 HighLightOFF = Color.black;
	public int DisplayGame = 1;
	/// <summary>
	/// A value of -1 means no row is highlighted, and ClearHighLight does nothing then.
	/// </summary>
	private int HLRow = -1;

	public void HighLightPanel(int panel)
	{
		for (int x = 0; x < PayoutPanels.Length; x++)
		{
			Image img = PayoutPanels[x].GetComponent<Image>(); 

			if (x == panel)
			{
				img.color = HighLightColor;
			}
			else
			{
				img.color = HighLightOFF;
			}
		}
	}

	public void ClearHighLight()
	{
		if (HLRow > -1)
		{
			Text txHL = HandsPanel.transform.GetChild(HLRow).GetComponent<Text>();
			txHL.color = HandNormal;
			txHL.fontSize = fntNormal;
			for (int x = 0; x < PayoutPanels.Length; x++)
			{
				PayoutPanels[x].transform.GetChild(HLRow).GetComponent<Text>().color = HandNormal;
			}
			HLRow = -1;
		}
	}

	public void HighLightRow(int Hrow)
	{
		ClearHighLight();
		// Only rows 0 to 8 get highlighted; a higher index just clears and leaves HLRow at -1.
		if (Hrow < 9)
		{
			Text txHL = HandsPanel.transform.GetChild(Hrow).GetComponent<Text>();
			txHL.color = HandHighLight;
			txHL.fontSize = fntLarge;
			for (int x = 0; x<PayoutPanels.Length; x++)
			{
				PayoutPanels[x].transform.GetChild(Hrow).GetComponent<Text>().color = HandHighLight;
			}
			HLRow = Hrow;
		}
	}

}
