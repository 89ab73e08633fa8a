/*
 * Scrolls the credits text upward by recycling a fixed pool of label children. Start splits the
 * credits file into lines and puts every child into Ready. Once scrolling is on, Update moves
 * Moving labels up, fades them near the top and sends them back to Ready. A new label is taken
 * from Ready whenever the newest one has moved far enough. When no labels remain or Escape is
 * pressed, CloseCredits tells the settings menu to close the credits; Reset puts every label back
 * into the pool.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class TextOptions
{
	public string Name;
	public Font TextFont;
	public FontStyle TextStyle = FontStyle.Normal;
	public int TextSize = 20;
}

public class CreditsScreen : MonoBehaviour {

	public TextOptions[] TextStyles = new TextOptions[0];
	private TextOptions CurrentTextStyle;
	public UIPanel Panel;
	private Vector2 PanelView;
	/// <summary>
	/// Ready holds idle labels at the local origin and Moving holds the labels on screen; each
	/// label is in only one of the two lists at a time.
	/// </summary>
	List<Transform> Ready = new List<Transform>();
	List<Transform> Moving = new List<Transform>();
	public float ScrollSpeed;
	public float GridSpacing;
	Vector3 CheckLocation;
	bool CanScrollCredits;
	bool ReachedEndOfCredits;
	Transform LastLabel;
	public TextAsset CreditsData;
	List<string> Lines = new List<string>();
	int CurrentLine = -1;
	UILabel CurrentLabel;
	public Color FadeInLabelColor;
	Bounds BoundsOfLabel;
	float newSpacing;
	void Start () 
	{
		if (CreditsData != null)
		{
			Lines.AddRange(CreditsData.text.Split(new char[] { "\n"[0] }));
			for (int i = 0; i < transform.childCount; i++)
			{
				Ready.Add(transform.GetChild(i));
			}
			PanelView = Panel.GetViewSize();
			ResetLabels();
			// The lines are already copied into Lines, so the text asset is no longer needed.
			CreditsData = null;
		}
		else
		{
			Debug.LogError("Missing CreditsFile");
			Destroy(this);
		}

	}

	void OnApplicationPause(bool Paused)
	{
		// Pause events during the first second after the level loads are ignored.
		if (Time.timeSinceLevelLoad < 1f)
			return;
		// Pausing while not scrolling changes nothing; any other event sets scrolling to the
		// opposite of Paused, so resuming always turns scrolling on.
		if (Paused && !CanScrollCredits)
			return;
		CanScrollCredits = !Paused;
	}

	public void TogglePause()
	{
		CanScrollCredits = !CanScrollCredits;
	}

	public bool ReachedTheEnd()
	{
		return ReachedEndOfCredits && Moving.Count == 0;
	}
	void OnDisable()
	{
		Reset();
	}

	void Update () 
	{

		if (CanScrollCredits)
		{
			if (!ReachedEndOfCredits && Ready.Count > 0)
			{
				if (CanSpawnNextLabel())
				{
					// Clearing LastLabel makes CanSpawnNextLabel measure the label created next,
					// whose height may differ.
					LastLabel = null;
					CreateNewLabel();
				}
			}

			for (int i = 0; i < Moving.Count; i++)
			{
				Moving[i].transform.localPosition += Vector3.up * ScrollSpeed * Time.deltaTime;
				CheckLocation = Moving[i].transform.localPosition;
				// With a view height of 1300, a label starts a 0.25 s fade to transparent above y
				// 1000 and is recycled above about 1130.
				if (CheckLocation.y > (PanelView.y / 1.3f))
				{
					TweenAlpha.Begin(Moving[i].gameObject, 0.25f, 0);
				}

				if (CheckLocation.y > (PanelView.y / 1.15f))
				{
					RemoveLabel(i);
					// RemoveLabel shifts the remaining labels down by one index, so i steps back
					// to avoid skipping one.
					i--;
				}
			
			}

			if (Moving.Count == 0)
			{
				CanScrollCredits = false;
				StartCoroutine("CloseCredits");
			}
		}
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			CanScrollCredits = false;
			StartCoroutine("CloseCredits");
		}
	}

	void OnDestroy()
	{
		TextStyles = null;
		CurrentTextStyle = null;
		Panel = null;
		Ready.Clear();
		Moving.Clear();
		CreditsData = null;
		Lines.Clear();
		CurrentLabel = null;
	}

	IEnumerator CloseCredits()
	{
		yield return new WaitForSeconds(0.25f);
		SettingsMenu OurMenu = GameObject.FindObjectOfType<SettingsMenu>();
		if (OurMenu != null)
		{
			OurMenu.ToggleCredits();
			OurMenu = null;
		}
	}

	string GetNextString()
	{
		CurrentLine++;
		// The last element of the split is never shown; reaching it marks the end and returns a
		// single space.
		if (CurrentLine < Lines.Count - 1)
		{
			return CheckString(Lines[CurrentLine]);
		}
		else
		{
			ReachedEndOfCredits = true;
			return " ";
		}
	}

	string CheckString(string Text)
	{
		// A line such as "/2Thanks" selects style 2, clamped to the last style, and shows
		// "Thanks"; only the single character after the slash is read as the style number.
		if (Text != string.Empty && Text.StartsWith("/") && Text.Length > 1)
		{
			int Style;
			if (int.TryParse(Text[1].ToString(), out Style))
			{
				CurrentTextStyle = TextStyles[Mathf.Clamp(Style, 0, TextStyles.Length - 1)];
				return Text.Substring(2);
			}
		}
		return Text;
	}
	

	bool CanSpawnNextLabel()
	{
		if (LastLabel == null)
		{
			LastLabel = Moving[Moving.Count - 1].transform;
			BoundsOfLabel = LastLabel.GetComponent<UILabel>().CalculateBounds();
			// Half the label's height is added because the label is measured from its centre; with
			// GridSpacing 10 and a height of 40, the next label appears once the last one is more
			// than 30 units from the origin.
			newSpacing = GridSpacing + (BoundsOfLabel.size.y / 2);
		}
	
		// Comparing squared lengths gives the same result as comparing distances, without a square
		// root.
		return Vector3.SqrMagnitude(LastLabel.localPosition - Vector3.zero) > (newSpacing * newSpacing);
	}

	void CreateNewLabel()
	{
		CurrentLabel = Ready[0].gameObject.GetComponent<UILabel>();
		// The text is read before the style is applied, because a style marker in this line
		// changes CurrentTextStyle for this same label.
		CurrentLabel.text = GetNextString();
		CurrentLabel.fontSize = CurrentTextStyle.TextSize;
		CurrentLabel.fontStyle = CurrentTextStyle.TextStyle;
		CurrentLabel.trueTypeFont = CurrentTextStyle.TextFont;
		Ready[0].GetComponent<UILabel>().color = FadeInLabelColor;
		// The label starts in FadeInLabelColor and tweens to white over 3 seconds.
		TweenColor.Begin(Ready[0].gameObject, 3f, Color.white);
		Moving.Add(Ready[0]);
		Ready.RemoveAt(0);
	}

	void RemoveLabel(int i)
	{
		Moving[i].transform.localPosition = Vector3.zero;
		Ready.Add(Moving[i]);
		Moving.RemoveAt(i);
	}

	void ResetLabels()
	{
		Moving.Clear();
		for (int i = 0; i < Ready.Count; i++)
		{
			Ready[i].localPosition = Vector3.zero;	
		}
	}

	public void ToggleScrolling()
	{
		if (CanScrollCredits == true)
		{
			Reset();
		}
		else
		{
			StartCoroutine("StartScrolling");
		}
	}

	IEnumerator StartScrolling()
	{
		float TimeWaiting = Time.time + 5f;
		// Waits up to 5 seconds, checking each frame, for a free label; if none appears it stops
		// without turning scrolling on.
		while(Ready.Count == 0 )
		{
			if (Time.time > TimeWaiting)
				yield break;
			else
				yield return new WaitForEndOfFrame();
		}
		CreateNewLabel();
		CanScrollCredits = true;
	}

	void Reset()
	{	
		CurrentLine = -1;
		LastLabel = null;
		CanScrollCredits = false;
		ReachedEndOfCredits = false;
		// Labels on screen are added back to Ready before ResetLabels clears Moving, so none drop
		// out of the pool.
		Ready.AddRange(Moving);
		ResetLabels();
	}
}
