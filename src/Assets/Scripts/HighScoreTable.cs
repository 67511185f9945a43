/*
 * Scoreboard menu. It clones firstItem into ten rows when it starts, then fills them from
 * GlobalControl's high scores and records on every fade-in, so the text matches the latest values.
 */
using UnityEngine;
using UnityEngine.UI;

public class HighScoreTable : MenuGroup {

	public GameObject firstItem;
	ListItem[] scores;
	public Text[] records;

	void Start () {

		scores = new ListItem[10];
		scores[0] = new ListItem();

		scores[0].name = firstItem.transform.Find("Name").GetComponent<Text>();
		scores[0].score = firstItem.transform.Find("Score").GetComponent<Text>();

		for(int i=1; i<scores.Length; i++)
		{
			GameObject newRow = (GameObject)Instantiate(firstItem);
			scores[i] = new ListItem();
			scores[i].name = newRow.transform.Find("Name").GetComponent<Text>();
			scores[i].score = newRow.transform.Find("Score").GetComponent<Text>();
			// Each clone is parented beside firstItem and moved last, so the rows stay in rank
			// order.
			newRow.transform.SetParent(firstItem.transform.parent, false);
			newRow.transform.localScale = Vector3.one;
			newRow.transform.SetAsLastSibling();
			newRow.transform.name = newRow.transform.name + i;
		}
	}

	void SetInfo()
	{
		for(int i=0; i<scores.Length; i++)
		{
			// Suffixes give 1st, 2nd and 3rd, then th for every later rank.
			string th = "th";

			if(i == 0)
			{
				th = "st";
			}
			else if(i == 1)
			{
				th = "nd";
			}
			else if(i == 2)
			{
				th = "rd";
			}

			scores[i].name.text = (i + 1).ToString() + th+": " + GlobalControl.highScores[i].name;
			scores[i].score.text = GlobalControl.highScores[i].score.ToString("n0") + " ft";
		}

		for(int i=0; i<records.Length; i++)
		{
			if(i == 1)
			{
				// Treats the value as seconds and shows hours, minutes and seconds: 3725 becomes
				// 01:02:05.
				records[i].text = Mathf.Floor(GlobalControl.records[i] / 60 / 60).ToString("00") + ":" + Mathf.Floor((GlobalControl.records[i] / 60) % 60).ToString("00") + ":" + Mathf.Floor(GlobalControl.records[i] % 60).ToString("00");
			}
			else
			{
				records[i].text = GlobalControl.records[i].ToString("n0");
			}

			if(i == 0)
			{
				records[i].text += " ft";
			}
		}
	}

	public override void FadeIn()
	{
		SetInfo();
		
		base.FadeIn();
	}
}

class ListItem
{
	public Text name;
	public Text score;
}
