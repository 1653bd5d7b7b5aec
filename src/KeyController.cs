/*
 * Keyboard navigation over child KeyElements. Start gathers them, sorts them by Index() and
 * highlights the first. Up and Down move the highlight within 0 to count-1 without wrapping. Left,
 * Right and A are passed to the current element.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class KeyController : MonoBehaviour {

	int currentPosition;
	int maxPosition;
	KeyElement[] pageButtons;

	// Use this for initialization
	void Start () {
		KeyElement[] allButtons = GetComponentsInChildren<KeyElement>();
		List<KeyElement> allList = allButtons.ToList();
		maxPosition = allList.Count -1;
		pageButtons = allList.OrderBy(x => x.Index()).ToArray();
		currentPosition = 0;
		if (allList.Count > 0)
		{
			pageButtons[0].Select();
		}
	}

	// Update is called once per frame
	void Update () {
		if (Input.GetKeyDown (KeyCode.UpArrow))
		{
			Up();
		}
		else if (Input.GetKeyDown (KeyCode.DownArrow))
		{
			Down();
		}
		else if (Input.GetKeyDown (KeyCode.LeftArrow))
		{
			Left();
		}
		else if (Input.GetKeyDown (KeyCode.RightArrow))
		{
			Right();
		}
		else if (Input.GetKeyDown (KeyCode.A))
		{
			Go();
		}
	}

	void Up()
	{
		if (currentPosition > 0)
		{
			pageButtons[currentPosition].Unselect();
			currentPosition--;
			pageButtons[currentPosition].Select();
		}
	}

	void Down()
	{
		if (currentPosition < maxPosition)
		{
			pageButtons[currentPosition].Unselect();
			currentPosition++;
			pageButtons[currentPosition].Select();
		}
	}

	void Left()
	{
		pageButtons[currentPosition].Left();
	}
	
	void Right()
	{
		pageButtons[currentPosition].Right();
	}

	void Go()
	{
		pageButtons[currentPosition].Go();
	}

	void OnEnable()
	{
		// On the first enable Start has not yet run and pageButtons is null, so Start makes the
		// initial selection.
		if (pageButtons != null && pageButtons.Length > 0)
		{
			currentPosition = 0;
			pageButtons[0].Select();
		}
	}
}
