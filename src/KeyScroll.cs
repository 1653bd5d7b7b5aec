/*
 * Keyboard-driven scrollbar for KeyController. Select and Unselect cross-fade its graphic to the
 * scrollbar's highlighted or normal colour. Left and Right move its value by 0.1, and Go does
 * nothing.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Scrollbar))]
public class KeyScroll : MonoBehaviour, KeyElement {

	public Scrollbar bar { get; private set; }
	public int index;
	
	Graphic targetGraphic;
	Color normalColor;
	
	void Awake()
	{
		bar = GetComponent<Scrollbar>();
		targetGraphic = GetComponent<Graphic>();
	}
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	void StartColorTween(Color targetColor, bool instant)
	{
		if (targetGraphic == null)
		{
			return;
		}
		
		targetGraphic.CrossFadeColor(
			targetColor, instant ? 0f : bar.colors.fadeDuration, true,
			true);
	}
	
	public void Select()
	{
		StartColorTween(bar.colors.highlightedColor, false);
	}
	
	public void Unselect()
	{
		StartColorTween(bar.colors.normalColor, false);
	}
	
	public void Go()
	{
	}

	void OnDisable()
	{
		Unselect();
	}

	public int Index()
	{
		return index;
	}

	public void Left()
	{
		bar.value -= 0.1f;
	}
	
	public void Right()
	{
		bar.value += 0.1f;
	}
}
